/*
 * Holds a skin's display name, shown by the shop, and a material.
 */
using UnityEngine;

public class str_name : MonoBehaviour
{
    public string skinName;
    public Material mat_ps;
}
