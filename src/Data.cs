/*
 * The saved progress that scr_Perm.Save writes to data2.dat and Load reads back.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Data
{
    public int i_level;
    public int i_best;
    public int i_money;
    public int index;
    public bool max;
    public int i_selectedSkin;
    public bool bl_setVibrate;
    public List<int> skins;
    public bool pushnotstart;
    public bool accept;
}
