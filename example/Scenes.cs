/*
 * The example host's scenes, built in code as the editor would wire them: scene 0 the game, scene 1
 * the map, and the prefabs and resources they use. Art is a blank, named placeholder.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Scene 0 is built by Game and scene 1 by Map. Host's Start loads index 0.
    /// </summary>
    public static void Register ()
    {
        Engine.RegisterScene(0, Game);
        Engine.RegisterScene(1, Map);
    }

    static void Game ()
    {
        // Stored under the name "ExitPanel", so Resources.Load finds it through Engine.resources.
        Engine.RegisterResource("ExitPanel", ExitPanel());

        // The texture arrays hold 3 or 5 blanks named Texture0, Texture1 and so on. Art then fills
        // only the single asset fields that are still null, because array fields are not
        // UnityEngine.Object types.
        scr_Perm perm = Obj("Perm").AddComponent<scr_Perm>();
        perm.txt_red = Many(3, Blank<Texture>);
        perm.txt_orange = Many(3, Blank<Texture>);
        perm.txt_yellow = Many(3, Blank<Texture>);
        perm.txt_lila = Many(3, Blank<Texture>);
        perm.txt_baum1 = Many(5, Blank<Texture>);
        perm.txt_baum2 = Many(5, Blank<Texture>);
        perm.txt_baum3 = Many(5, Blank<Texture>);
        Art(perm);

        Obj("EventSystem").AddComponent<EventSystem>();
        Obj("ADManager").AddComponent<ADManager>();
        SoundManager soundManager = Obj("SoundManager").AddComponent<SoundManager>();
        // The one sound is named BGM because SoundManager.Awake starts the sound with that name as
        // soon as it wakes.
        soundManager.sounds = new[] { new Sound { name = "BGM", clip = Blank<AudioClip>(0), volume = 1, pitch = 1, loop = true } };
        GameObject icons = Ui("IconManager", null);
        icons.AddComponent<IconManager>();
        Transform bottom = Ui("bottomIcons", icons.transform).transform, top = Ui("topIcons", icons.transform).transform;
        // With i from 1 to 6, Icon01 to Icon04 go under bottomIcons and Icon05 and Icon06 under
        // topIcons.
        for (int i = 1; i <= 6; i++)
        {
            Btn("Icon0" + i, i <= 4 ? bottom : top, null);
        }
        scr_Sounds sounds = Sounds();
        // One material object is shared: the StarMaterial script and the player's mat_perfect
        // below both hold it.
        Material star = Blank<Material>(0);
        Obj("StarMaterial").AddComponent<scr_Material>().mat_starPlayer = star;

        GameObject cam = Obj("MainCamera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        // Host's touch command picks, among objects with the same name, the one nearest this
        // position.
        cam.transform.position = new Vector3(0, 20, -25);

        //player
        GameObject player = Obj("Player");
        player.tag = "Player";
        player.transform.localScale = new Vector3(1.8f, 1.2f, 1.8f);
        player.AddComponent<Rigidbody>();
        scr_Player p = player.AddComponent<scr_Player>();
        // box_ is the same BoxCollider that sits on the Player object itself.
        p.box_ = player.AddComponent<BoxCollider>();
        p.trail = Obj("Trail", player.transform).AddComponent<TrailRenderer>();
        Transform skin = Obj("Skin", player.transform).transform;
        Obj("Body", player.transform).AddComponent<MeshRenderer>().material = Blank<Material>(0);
        p.staub_par = Obj("Particles", player.transform).AddComponent<ParticleSystem>().transform;
        // The Staubsauger is a root object, not a child of the player; the player reaches it only
        // through tr_targetStaubsauger.
        GameObject vacuum = Obj("Staubsauger");
        vacuum.AddComponent<SphereCollider>();
        vacuum.AddComponent<scr_Staubsauger>();
        p.tr_targetStaubsauger = vacuum.transform;
        p.mat_perfect = star;
        p.c_trail2 = Color.white;

        //game
        scr_Game game = Obj("Game").AddComponent<scr_Game>();
        p.scr_game = game;
        game.perm_ = perm;
        // Each prefab list holds exactly one entry, so any pick from these arrays gets the same
        // piece.
        game.pref_stage = Stage();
        game.pref_end = new[] { Piece("End") };
        game.pref_endHouse = new[] { Piece("EndHouse") };
        game.pref_endForest = new[] { Piece("EndForest") };
        // Each set comes from its own Balls() call, so the five lists hold five separate prefabs.
        game.obj_balls1 = new[] { Balls() };
        game.obj_balls2 = new[] { Balls() };
        game.obj_balls3 = new[] { Balls() };
        game.obj_balls4 = new[] { Balls() };
        game.obj_balls5 = new[] { Balls() };
        game.pref_deko = new[] { Piece("Deko") };
        game.pref_haus = new[] { Piece("House") };
        game.pref_forest = new[] { Piece("Forest") };
        game.mesh = Many(5, Blank<Mesh>);
        Art(game);

        //UI
        GameObject canvas = Ui("Canvas", null);
        Transform c = canvas.transform;
        game.obj_titel = Ui("Title", c);
        game.obj_tts = Ui("TapToStart", c);
        game.img_start = Btn("Start", c, game.GameStart).GetComponent<Image>();
        game.obj_gems = Ui("Crystals", c);
        // Txt returns the visible text and gives its shadow child through out: MyCrystal goes to
        // txt_myCrystalOut and its shadow to txt_myCrystal. The same pairing holds for the score
        // and end texts.
        game.txt_myCrystalOut = Txt("MyCrystal", game.obj_gems.transform, true, out game.txt_myCrystal);
        game.obj_option = Ui("Option", c);
        game.img_Vib = Btn("Vibrate", game.obj_option.transform, () => game.ClickVib(false)).GetComponent<Image>();
        game.obj_map = Btn("Map", c, game.ClickMap).gameObject;
        // Mark starts inactive under the Map button.
        game.obj_mark = Ui("Mark", game.obj_map.transform, false);
        game.txt_scoreOut = Txt("Score", c, false, out game.txt_score);

        game.obj_gridLevel = Ui("LevelBar", c, false);
        scr_LevelBar bar = game.obj_gridLevel.AddComponent<scr_LevelBar>();
        bar.img_first = Marker("First", game.obj_gridLevel.transform);
        bar.img_last = Marker("Last", game.obj_gridLevel.transform);
        // StageMarker is built as a root, outside the canvas, with an inactive Filled child, and
        // is handed to Engine.Asset like the other prefabs.
        GameObject levelImg = Ui("StageMarker", null);
        levelImg.AddComponent<Image>();
        Ui("Filled", levelImg.transform, false).AddComponent<Image>();
        bar.pref_levelImg = Engine.Asset(levelImg);

        game.obj_win = Ui("Win", c, false);
        Transform win = game.obj_win.transform;
        // The win panel entries come in this order: level, score, best and crystal texts, each
        // with an anim_Popup, and then the restart button.
        game.obj_winPanel = new[] {
            Popup(game.EndLevelOut = Txt("WinLevel", win, false, out game.EndLevel)),
            Popup(game.txt_endScoreOut = Txt("WinScore", win, false, out game.txt_endScore)),
            Popup(game.txt_endBestOut = Txt("WinBest", win, false, out game.txt_endBest)),
            Popup(game.txt_endCrystalOut = Txt("WinCrystal", win, false, out game.txt_endCrystal)),
            Restart("WinRestart", win, game)
        };
        game.obj_fail = Ui("Fail", c, false);
        Transform fail = game.obj_fail.transform;
        // The fail panel has one entry fewer than the win panel: it has no crystal text.
        game.obj_losePanel = new[] {
            Popup(game.FEndLevelOut = Txt("FailLevel", fail, false, out game.FEndLevel)),
            Popup(game.txt_FendScoreOut = Txt("FailScore", fail, false, out game.txt_FendScore)),
            Popup(game.txt_FendBestOut = Txt("FailBest", fail, false, out game.txt_FendBest)),
            Restart("FailRestart", fail, game)
        };

        // PerfectText starts with empty text. Only BonusText has bl_bonus set.
        game.obj_perfectText = PopupText("PerfectText", c, "", false);
        game.obj_bonusText = PopupText("BonusText", c, "Bonus", true);
        game.obj_sizeText = PopupText("SizeText", c, "Size up", false);
        game.obj_Revive = Ui("Revive", c, false);
        game.img_fillRevive = Ui("ReviveFill", game.obj_Revive.transform).AddComponent<Image>();
        game.but_revive = Btn("ReviveButton", game.obj_Revive.transform, game.Weiter).gameObject;
        // The Gems button starts inactive.
        game.obj_getGems = Btn("Gems", c, game.OpenAdContinue1, false).gameObject;

        //shop
        GameObject shopRoot = Ui("ShopRoot", null);
        GameObject shopCam = Obj("ShopCamera", null, false);
        shopCam.AddComponent<Camera>();
        scr_Shop shop = Obj("ShopManager", shopRoot.transform).AddComponent<scr_Shop>();
        shop.tr_parent = Ui("ShopItems", shopRoot.transform).transform;
        shop.obj_shopCam = shopCam;
        shop.obj_otherCanvas = canvas;
        // tr_player is the player's Skin child.
        shop.tr_player = skin;
        // Skin(i) is called with i from 0 to 4, which gives Skin1 to Skin5.
        shop.pref_skins = Many(5, Skin);
        shop.pref_shopButton = ShopButton();
        shop.txt_name = Txt("SkinName", shopRoot.transform, true, out _);
        Btn("Left", shopRoot.transform, () => shop.ChangeSkinSelection(false));
        Btn("Right", shopRoot.transform, () => shop.ChangeSkinSelection(true));
        // Closing and opening the shop are mirror images: the shop root and camera trade places
        // with the main canvas.
        Btn("ShopClose", shopRoot.transform, () => { shopRoot.SetActive(false); canvas.SetActive(true); shopCam.SetActive(false); });
        game.obj_shop = Btn("Shop", c, () => { shopRoot.SetActive(true); canvas.SetActive(false); shopCam.SetActive(true); }).gameObject;
        Art(shop);

        Scr_PP pp = Ui("PrivacyPanel", null).AddComponent<Scr_PP>();
        Btn("Accept", pp.transform, pp.Accept);
        Btn("PrivacyPolicy", pp.transform, pp.PrivacyPolicy);

        // These calls come last because Click only finds buttons that already exist. Left and
        // Right in the shop are left out of the shared click sound.
        Click(canvas, sounds.Button);
        Click(shopRoot, sounds.Button, "Left", "Right");
        Click(pp.gameObject, sounds.Button);
    }

    static void Map ()
    {
        Obj("EventSystem").AddComponent<EventSystem>();
        GameObject cam = Obj("MainCamera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        Transform canvas = Ui("Canvas", null).transform;
        scr_Map map = Obj("MapManager").AddComponent<scr_Map>();
        // Decoration1 to Decoration5 are plain root objects.
        map.allobjects = Many(5, i => Obj("Decoration" + (i + 1)));
        map.txt_cost = Txt("Cost", canvas, true, out _);
        map.txt_gemsOut = Txt("Gems", canvas, true, out map.txt_gems);
        map.but_Buy = Btn("Buy", canvas, map.Buy);
        map.videoBtn = Btn("Video", canvas, map.OpenAdContinue).gameObject;
        Btn("Back", canvas, map.Back);
        scr_Sounds sounds = Sounds();
        // Buy gets the buy sound here and is kept out of the shared click sound below, so a press
        // plays only one of the two.
        map.but_Buy.onClick.AddPersistentListener(sounds.BuyButton);
        Click(canvas.gameObject, sounds.Button, "Buy");
    }

    /// <summary>
    /// Each scene builds its own Sounds object. Art gives its empty clip fields blank clips named
    /// after those fields.
    /// </summary>
    static scr_Sounds Sounds ()
    {
        GameObject sounds = Obj("Sounds");
        sounds.AddComponent<AudioSource>();
        scr_Sounds s = sounds.AddComponent<scr_Sounds>();
        Art(s);
        return s;
    }

    //the click sound on the buttons under root, but those that play a sound of their own
    static void Click (GameObject root, UnityAction sound, params string[] own)
    {
        // Names are compared with the button object's name exactly. A button not listed in own
        // gets the sound, even if it has no action of its own.
        foreach (Button button in Engine.Tree(root).Select(g => g.GetComponent<Button>()).Where(b => b && !own.Contains(b.name)))
        {
            // The sound is added after any listener that Btn gave the button, so it comes second
            // in the list.
            button.onClick.AddPersistentListener(sound);
        }
    }

    //Prefabs
    static GameObject ExitPanel ()
    {
        // Yes, No and Close each call the matching ExitPanelUI method.
        GameObject panel = Ui("ExitPanel", null);
        ExitPanelUI ui = panel.AddComponent<ExitPanelUI>();
        Btn("Yes", panel.transform, ui.Btn_Yes);
        Btn("No", panel.transform, ui.Btn_No);
        Btn("Close", panel.transform, ui.Btn_Close);
        return Engine.Asset(panel);
    }

    //0 road, 1 cup, 2 stop trigger, 3 bridge with a child that holds a child
    static GameObject Stage ()
    {
        GameObject stage = Obj("Stage");
        GameObject road = Obj("Road", stage.transform);
        // The road is scaled to 30 by 50 by 20. The cup's children keep the default scale.
        road.transform.localScale = new Vector3(30, 50, 20);
        road.AddComponent<MeshRenderer>();
        GameObject cupObj = Obj("Cup", stage.transform);
        cupObj.AddComponent<BoxCollider>();
        scr_Cup cup = cupObj.AddComponent<scr_Cup>();
        cup.tr_L = Obj("L", cupObj.transform).transform;
        cup.tr_R = Obj("R", cupObj.transform).transform;
        cup.stop = Obj("StopWall", cupObj.transform).transform;
        cup.tr_L.gameObject.AddComponent<MeshRenderer>();
        cup.tr_R.gameObject.AddComponent<MeshRenderer>();
        GameObject stop = Obj("Stop", stage.transform);
        // Tagged "Stop", with a BoxCollider, as the third child at index 2.
        stop.tag = "Stop";
        stop.AddComponent<BoxCollider>();
        // Three levels deep: Bridge holds Ramp, and Ramp holds Edge.
        Obj("Edge", Obj("Ramp", Obj("Bridge", stage.transform).transform).transform);
        return Engine.Asset(stage);
    }

    //20 balls and the three enemies; Enemy1 is a sweeping wall
    static GameObject Balls ()
    {
        GameObject set = Obj("Balls");
        for (int i = 0; i < 20; i++)
        {
            GameObject ball = Obj("Ball", set.transform);
            ball.tag = "Ball";
            // Four balls a row, five rows: x is -6, -2, 2 or 6, and z runs from 30 to 70 in steps
            // of 10. For example, i = 5 gives x = -2 and z = 40.
            ball.transform.localPosition = new Vector3(i % 4 * 4 - 6, 0, 30 + i / 4 * 10);
            ball.AddComponent<Rigidbody>();
            ball.AddComponent<MeshFilter>();
            ball.AddComponent<MeshRenderer>();
            ball.AddComponent<SphereCollider>();
        }
        for (int i = 1; i <= 3; i++)
        {
            GameObject enemy = Obj("Enemy" + i, set.transform);
            enemy.tag = "Enemy";
            // The enemies stand at z 10, 20 and 30, in front of the first ball row.
            enemy.transform.localPosition = new Vector3(0, 0, 10 * i);
            enemy.AddComponent<MeshFilter>();
            enemy.AddComponent<BoxCollider>();
        }
        // Find looks only among the set's direct children, where Enemy1 is. It gets the wall
        // script with a Burst particle child.
        scr_wall wall = set.transform.Find("Enemy1").gameObject.AddComponent<scr_wall>();
        wall.ps = Obj("Burst", wall.transform).AddComponent<ParticleSystem>();
        return Engine.Asset(set);
    }

    static GameObject Piece (string name)
    {
        GameObject piece = Obj(name);
        // Every end, decoration, house and forest piece has the same 10 by 10 by 50 scale.
        piece.transform.localScale = new Vector3(10, 10, 50);
        return Engine.Asset(piece);
    }

    static GameObject Skin (int i)
    {
        GameObject skin = Obj("Skin" + (i + 1));
        skin.AddComponent<MeshRenderer>();
        str_name n = skin.AddComponent<str_name>();
        n.skinName = "Skin " + (i + 1);
        // Each skin's material is named after its index, from Material0 for Skin1 on.
        n.mat_ps = Blank<Material>(i);
        return Engine.Asset(skin);
    }

    //0 label, 1 price icon, 2 lock, and the ad button
    static GameObject ShopButton ()
    {
        // The root is itself a Button with no listener, and so is its child Button.
        GameObject button = Btn("ShopButton", null, null).gameObject;
        Txt("Label", button.transform, true, out _);
        Ui("Gem", button.transform).AddComponent<Image>();
        Ui("Lock", button.transform).AddComponent<Image>();
        Btn("Button", button.transform, null);
        return Engine.Asset(button);
    }

    //helpers
    static GameObject Obj (string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Passing false to SetParent keeps local values as they were set. A null parent leaves a
        // root object, and inactive objects start inactive.
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static GameObject Ui (string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    //a text with its shadow copy as child 0
    static Text Txt (string name, Transform parent, bool active, out Text shadow)
    {
        // The shadow itself is active, so it shows and hides along with its text.
        Text text = Ui(name, parent, active).AddComponent<Text>();
        shadow = Ui(name + "Shadow", text.transform).AddComponent<Text>();
        return text;
    }

    static Button Btn (string name, Transform parent, UnityAction onClick, bool active = true)
    {
        GameObject go = Ui(name, parent, active);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        // A null action adds nothing, so the button stays silent unless Click adds a sound later.
        if (onClick != null)
        {
            button.onClick.AddPersistentListener(onClick);
        }
        return button;
    }

    static Image Marker (string name, Transform parent)
    {
        // Each marker is 40 by 40 and holds a Number text.
        Image image = Ui(name, parent).AddComponent<Image>();
        ((RectTransform)image.transform).sizeDelta = new Vector2(40, 40);
        Txt("Number", image.transform, true, out _);
        return image;
    }

    static GameObject Popup (Text text)
    {
        text.gameObject.AddComponent<anim_Popup>();
        return text.gameObject;
    }

    static GameObject PopupText (string name, Transform parent, string value, bool bonus)
    {
        Text text = Txt(name, parent, false, out Text shadow);
        // The text and its shadow get the same value.
        text.text = shadow.text = value;
        text.gameObject.AddComponent<anim_PopupText>().bl_bonus = bonus;
        return text.gameObject;
    }

    //a restart button whose press effect runs GameRestart
    static GameObject Restart (string name, Transform parent, scr_Game game)
    {
        // The button has no onClick of its own and starts inactive; GameRestart is reached only
        // through anim_button's methods event.
        GameObject go = Btn(name, parent, null, false).gameObject;
        anim_button anim = go.AddComponent<anim_button>();
        anim.methods = new UnityEvent();
        anim.methods.AddPersistentListener(game.GameRestart);
        return go;
    }

    static T[] Many<T> (int n, Func<int, T> make)
    {
        // Indices start at 0, so Many(3, Blank<Texture>) gives Texture0, Texture1 and Texture2.
        return Enumerable.Range(0, n).Select(make).ToArray();
    }

    static T Blank<T> (int i) where T : UnityEngine.Object, new()
    {
        // The name is the type name plus the index, so Blank<Material>(0) is named "Material0".
        return new T { name = typeof(T).Name + i };
    }

    //missing art: a blank placeholder, named after its field, in every empty asset field
    static void Art (MonoBehaviour behaviour)
    {
        foreach (var field in behaviour.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
        {
            Type t = field.FieldType;
            // Only public instance fields that are still null and hold an asset type are filled,
            // such as AudioClip, Material or Texture. Components, GameObjects and arrays are
            // skipped.
            if (field.GetValue(behaviour) == null && typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
            {
                var asset = (UnityEngine.Object)Activator.CreateInstance(t);
                asset.name = field.Name;
                field.SetValue(behaviour, asset);
            }
        }
    }
}
