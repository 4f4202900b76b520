// The host part's decoration content: the recipe prefabs that the decoration stage loads
// (recipe/<id>: the cakes with their layers, top and piece; the snacks with their GameSnacksColliders),
// the item buttons of each decoration category, and the items they put on the food (textures,
// pattern tool, toppers, ribbons, 3D decorations, snack frostings and toppings). Art stays blank.
using System;
using System.Linq;
using Game;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using ZenmeNia;

public static partial class Scenes
{
    /// <summary>How many items each decoration category holds.</summary>
    const int DecorationItems = 12;

    /// <summary>Puts the recipes, the category and item buttons and the decoration items under their Resources paths.</summary>
    static void PutDecorationKits()
    {
        var global = TallenorRoot.GetInstance<GameGlobalData>();
        foreach (RecipeItemID id in Enum.GetValues(typeof(RecipeItemID)))
        {
            GameRecipeItemData recipe = global.GetRecipeItemData(id);
            bool cake = recipe.m_RecipeType == RecipeType.RecipeType_BirthdayCake || recipe.m_RecipeType == RecipeType.RecipeType_WeddingCake || recipe.m_RecipeType == RecipeType.RecipeType_PrincessCake;
            if (cake) PutCake(recipe);
            else PutSnacks(recipe.m_RecipeItemPath, recipe.m_RecipeType);
        }

        GameObject categoryButton = ResourceStore.NewPrefab(GameDecorationCategoryButton.PrefabPath);
        categoryButton.AddComponent<RectTransform>();
        categoryButton.AddComponent<GameDecorationCategoryButton>();
        ItemButton<GameCakeFrostingButton>(PlayerKey.CakeDecoration_Frosting_Item);
        ItemButton<GameCakePattenButton>(PlayerKey.CakeDecoration_Patten_Item);
        ItemButton<GameCakeCreamButton>(PlayerKey.CakeDecoration_Cream_Item);
        ItemButton<GameCakeRibbonButton>(PlayerKey.CakeDecoration_Ribbon_Item);
        ItemButton<GameCakeTopperButton>(PlayerKey.CakeDecoration_Topper_Item);
        ItemButton<GameCakeDecoration3DButton>(PlayerKey.CakeDecoration_Decoration3d_Item);
        ItemButton<GameCakeSnackButton>(GameCakeSnackButton.PrefabPath);

        // The frosting colours (wedding cakes take theirs from the colour alone) and brush, the
        // pattern sets (colour and relief), the toppers and 3D decorations of each kind of cake.
        Texture2D frosting = Filled(8, Color.red);
        ResourceStore.Put("brush/brush_cream_001_1", Filled(8, Color.white));
        Texture2D patten = Filled(256, Color.blue), relief = Filled(256, Color.green);
        foreach (string kind in new[] { "birthday", "princesscake", "wedding" })
            for (int i = 1; i <= DecorationItems; i++)
            {
                if (kind != "wedding") ResourceStore.Put(string.Format("{0}_cake_{1:D3}", kind, i), frosting);
                ResourceStore.Put(string.Format("{0}_decoration_2d_{1:D3}", kind, i), patten);
                ResourceStore.Put(string.Format("{0}_decoration_2d_{1:D3}_nm", kind, i), relief);
                CakeTopper(kind, i);
                if (kind != "wedding") Decoration3D(string.Format("cake_3d/{0}_decoration_3d_{1:D3}", kind, i));
            }
        // The ribbons of shape 0 (every recipe's) for each item and cake layer.
        for (int i = 1; i <= DecorationItems; i++)
            for (int layer = 1; layer <= 2; layer++)
            {
                GameObject ribbon = ResourceStore.NewPrefab(string.Format("ribbon_000_{0:D3}_{1:D3}", i, layer));
                ribbon.AddComponent<BoxCollider>().size = new Vector3(0.32f, 0.03f, 0.32f);
                ribbon.AddComponent<CakeRibbonTag>();
            }
        GameObject tool = ResourceStore.NewPrefab("caketool_patten");
        tool.AddComponent<Animator>();
        Child(tool, "Tip").AddComponent<CakePattenPointTag>();

        // The snacks' frostings (the doughnut's is made by the item button) and toppings, and the
        // drink straws.
        for (int i = 1; i <= DecorationItems; i++)
        {
            SnackCream(i);
            SnackTopping(i);
            Child(ResourceStore.NewPrefab(string.Format("drink_straw_{0:D3}", i)), "Straw").AddComponent<MeshRenderer>();
        }
    }

    /// <summary>A cake's topper; the birthday cake's first holds the photo.</summary>
    static void CakeTopper(string kind, int i)
    {
        GameObject topper = ResourceStore.NewPrefab(string.Format("cake_top/{0}_decoration_topper_{1:D3}", kind, i));
        if (kind != "birthday" || i != 1)
        {
            Child(topper, "Topper").AddComponent<MeshRenderer>();
            return;
        }
        MeshRenderer picture = Child(topper, "Photo").AddComponent<MeshRenderer>();
        picture.sharedMaterial = new Material(Shader.Find("Standard")) { name = "photo_topper" };
        Player.SetField(topper.AddComponent<CakePhotoTopperView>(), "m_PhotoRenderer", picture);
    }

    /// <summary>The cupcake and drink frosting of number i, in rows of six: a collider on the layer
    /// the cupcake toppers are cast down onto.</summary>
    static void SnackCream(int i)
    {
        if (!Physics.LayerNames.Contains("SnackCollider")) Physics.LayerNames.Add("SnackCollider");
        GameObject cream = ResourceStore.NewPrefab(string.Format("papercup_cream_{0:D3}_{1:D3}", (i - 1) / 6 + 1, (i - 1) % 6 + 1));
        cream.layer = LayerMask.NameToLayer("SnackCollider");
        var creamBox = cream.AddComponent<BoxCollider>();
        creamBox.center = new Vector3(0f, 0.02f, 0f);
        creamBox.size = new Vector3(0.05f, 0.04f, 0.05f);
    }

    /// <summary>The snack toppings of number i: the cupcake topper, the doughnut frosting, the
    /// cookie icing and the sprinkles of each.</summary>
    static void SnackTopping(int i)
    {
        Child(ResourceStore.NewPrefab(string.Format("Papercup_decoration_{0:D3}", i)), "Topper").AddComponent<MeshRenderer>();
        ResourceStore.NewPrefab(string.Format("donuts_frosting_{0:D3}", i)).AddComponent<GameDoughnutFrostingControl>();
        GameObject icing = ResourceStore.NewPrefab(string.Format("biscuit_decoration_{0:D3}", i));
        icing.AddComponent<GameCookieFrostingControl>();
        Child(icing, "Icing").AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        foreach (string sprinkles in new[] { "donuts_particles", "biscuit_particles", "papercup_grain" })
            Child(ResourceStore.NewPrefab(string.Format("{0}_{1:D3}", sprinkles, i)), "Bit").AddComponent<GameDrainObject>();
    }

    /// <summary>A 3D decoration: a mesh the size of a sprinkle, which the placed decoration's collider takes.</summary>
    static void Decoration3D(string path)
    {
        GameObject mesh = Child(ResourceStore.NewPrefab(path), "Mesh");
        mesh.AddComponent<MeshRenderer>();
        mesh.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one * 0.03f) };
    }

    /// <summary>A cake: a paintable layer and a pattern layer for each of its layers (each higher one
    /// narrower), a top and a piece.</summary>
    static void PutCake(GameRecipeItemData recipe)
    {
        GameObject cake = ResourceStore.NewPrefab(recipe.m_RecipeItemPath);
        cake.AddComponent<CakeColorManager>();
        cake.AddComponent<CakePattenControl>();
        cake.AddComponent<Cake3DControl>();
        float height = 0f;
        for (int layer = 1; layer <= recipe.m_RecipeLayer; layer++)
        {
            var size = new Vector3(0.3f, 0.1f, 0.3f) * (1f - 0.25f * (layer - 1));
            Vector3 at = new Vector3(0f, height, 0f);
            Player.SetField(CakePart<CakeColorControl>(cake, "Frosting" + layer, at, size), "m_LayerNumber", layer);
            CakePart<CakePattenItem>(cake, "Patten" + layer, at, size).m_layer = layer;
            height += 0.1f;
        }
        CakePart<CakeTopTag>(cake, "Top", new Vector3(0f, height - 0.04f, 0f), new Vector3(0.3f, 0.02f, 0.3f));
        CakePart<CakePiectTag>(cake, "Piece", new Vector3(0.5f, 0f, 0f), new Vector3(0.05f, 0.05f, 0.05f));
    }

    /// <summary>Cupcakes, drinks, doughnuts or cookies: a row of snacks, each a GameSnacksCollider
    /// with its decoration parent (and, for doughnuts, its dough and baked renderers).</summary>
    static void PutSnacks(string path, RecipeType type)
    {
        GameObject root = ResourceStore.NewPrefab(path);
        int count = type == RecipeType.RecipeType_Cookie ? 3 : 4;
        var snacks = new GameSnacksCollider[count];
        for (int i = 0; i < count; i++)
        {
            GameObject go = Child(root, "Snack" + i);
            go.transform.localPosition = new Vector3((i - (count - 1) / 2f) * 0.06f, 0f, 0f);
            go.AddComponent<BoxCollider>().size = new Vector3(0.05f, 0.04f, 0.05f);
            snacks[i] = go.AddComponent<GameSnacksCollider>();
            snacks[i].m_Index = i;
            Player.SetField(snacks[i], "m_RecipeType", type);
            Player.SetField(snacks[i], "m_IsDecoration", true);
            GameObject top = Child(go, "Top");
            top.transform.localPosition = new Vector3(0f, 0.02f, 0f);
            Player.SetField(snacks[i], "m_DecorationParent", top.transform);
            if (type != RecipeType.RecipeType_Donuts) continue;
            Player.SetField(snacks[i], "m_DoughBakeRenderer", go.AddComponent<MeshRenderer>());
            Player.SetField(snacks[i], "m_DoughRenderer", Child(go, "Dough").AddComponent<MeshRenderer>());
        }
        if (type == RecipeType.RecipeType_Cookie) root.AddComponent<GameFoodCookieControl>().m_CookieCollider = snacks;
    }

    static Texture2D Filled(int size, Color color)
    {
        var texture = new Texture2D(size, size);
        texture.SetPixels(Enumerable.Repeat(color, size * size).ToArray());
        return texture;
    }

    static T CakePart<T>(GameObject cake, string name, Vector3 local, Vector3 size) where T : Component
    {
        GameObject go = Child(cake, name);
        go.transform.localPosition = local;
        go.AddComponent<BoxCollider>().size = size;
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = name };
        return go.AddComponent<T>();
    }

    /// <summary>An item button: icon, selection mark and the stock/price/lock state labels, the
    /// price's coin the place the bought coins fly to.</summary>
    static void ItemButton<T>(string path) where T : GameCakeItemButton
    {
        GameObject prefab = ResourceStore.NewPrefab(path);
        prefab.AddComponent<RectTransform>();
        Image icon = Child(prefab, "Icon").AddComponent<Image>();
        GameObject state = Child(prefab, "State");
        GameObject count = Child(state, "Count");
        GameObject price = Child(state, "Price");
        Child(price, "Text").AddComponent<Text>();
        var status = state.AddComponent<GameCakeDecorationButtonStatusControl>();
        Player.SetField(status, "countLabel", count);
        Player.SetField(status, "m_CountText", count.AddComponent<Text>());
        Player.SetField(status, "m_PriceLabel", price);
        Player.SetField(status, "m_LockLabel", Child(state, "Lock"));
        Player.SetField(status, "m_GetFreeLabel", Child(state, "Free"));
        Player.SetField(status, "m_GoldTrans", Child(price, "Coin").transform);
        var button = prefab.AddComponent<T>();
        Player.SetField(button, "m_Icon", icon);
        Player.SetField(button, "m_SelectObj", Child(prefab, "Select"));
        Player.SetField(button, "m_StateControl", status);
        if (button is GameCakeFrostingButton)
        {
            Player.SetField(button, "m_HandTran", Child(prefab, "Hand").transform);
            Player.SetField(button, "m_DrawTran", Child(icon.gameObject, "Draw").transform);
        }
    }
}
