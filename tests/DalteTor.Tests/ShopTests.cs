/*
 * Builds the shop scene entirely in code around profile 0 with a given coin count, then presses
 * boxes and reads labels and the saved profile to check buying, equipping and hover text. The
 * ShopManager singleton is cleared before each test so its catalog is read anew. Shop builds the
 * tabs, popup, character panel and venue panel under an inactive root, activates it and runs 200
 * frames. It also stores the root that Press and Label resolve their slash paths under, so both
 * need Shop called first. The catalog test instead runs the file creator in the data folder and
 * compares its output with the shipped resource.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : EngineTest
{
    /// <summary>
    /// This is the order in which character buttons, models and venue buttons are built. Shop pairs
    /// it by index with the mesh and first-material names.
    /// </summary>
    private static readonly string[] Kinds = { "Default", "Disco", "Retro", "Street", "DubFX" };

    /// <summary>
    /// Set by Shop; Press and Label read paths under it.
    /// </summary>
    private GameObject root;

    public ShopTests()
    {
        SetStatic(typeof(Singleton<ShopManager>), "instance", null);
    }

    private static GameObject Add(GameObject parent, string name, params Type[] components)
    {
        GameObject go = Child(parent, name);
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>
    /// Makes a selectable box with one UISprite child for each name given, so sprites are found as
    /// box/name.
    /// </summary>
    private static GameObject Box(GameObject parent, string name, params string[] sprites)
    {
        GameObject box = Add(parent, name, typeof(UISelectableBox));
        foreach (string sprite in sprites)
        {
            Add(box, sprite, typeof(UISprite));
        }
        return box;
    }

    /// <summary>
    /// The material has no shader and exists only for its name, which the tests compare through
    /// sharedMaterial.
    /// </summary>
    private static Material Material(string name)
    {
        return new Material((Shader)null) { name = name };
    }

    /// <summary>
    /// The editor fields both panels have: the shop, the 3D camera, the selection frame and the
    /// stage lights.
    /// </summary>
    private static void Wire(MonoBehaviour screen, ShopScene shop)
    {
        GameObject panel = screen.gameObject;
        // Values and field names pair by index. Each name must be a public instance field of the
        // screen's type, otherwise GetField returns null and the loop throws.
        object[] values = { shop, Add(panel, "Camera3D", typeof(Camera)).GetComponent<Camera>(), Add(panel, "SelectedFrame"), Add(panel, "LightsOn"), Add(panel, "LightsOff") };
        string[] fields = { "persistantScene", "camera3D", "selectedParent", "lightsOnObject", "lightsOffObject" };
        for (int i = 0; i < fields.Length; i++)
        {
            screen.GetType().GetField(fields[i]).SetValue(screen, values[i]);
        }
    }

    private void Press(string path)
    {
        root.transform.Find(path).GetComponent<UISelectableBox>().Pressed();
    }

    private string Label(string path)
    {
        return root.transform.Find(path).GetComponent<UILabel>().text;
    }

    /// <summary>
    /// A new profile with the given coins in the shop scene: tabs, bio labels and popup; the
    /// character panel with its costume column and models; the venue panel with its stages. Runs
    /// until the costume column has flown in.
    /// </summary>
    private Profile Shop(int coins)
    {
        // Profile 0 is set active first so the coins and name below go to the profile the shop
        // will read.
        Singleton<ProfileManager>.Instance.SetActiveProfile(0);
        Profile profile = Singleton<ProfileManager>.Instance.ActiveProfile;
        profile.Name = "Ana";
        profile.CoinsEarned = coins;
        Singleton<ProfileManager>.Instance.SetInitialShopItems(false);

        root = Add(null, "Shop_Scene", typeof(AudioSource));
        // The root is inactive while every child is added, so the shop scripts start only once the
        // whole tree exists.
        root.SetActive(false);
        ShopScene shop = root.AddComponent<ShopScene>();
        foreach (string label in new[] { "CoinBasketLabel", "BioName", "BioDescription", "PriceLabel" })
        {
            Add(root, label, typeof(UILabel));
        }
        GameObject popup = Add(root, "GenericPopup");
        Add(popup, "Header", typeof(UILabel));
        Add(popup, "DetailLabel", typeof(UILabel));
        Box(popup, "CancelButton");
        popup.SetActive(false);
        // The tabs carry UITab alongside the box, and the test switches panels by pressing
        // EnvironmentOptionsTab.
        Box(root, "CharacterOptionsTab", "Sprite_BG").AddComponent<UITab>();
        Box(root, "EnvironmentOptionsTab", "Sprite_BG").AddComponent<UITab>();

        GameObject panel = Add(root, "CharacterPanel");
        CostumeShopScript costumes = panel.AddComponent<CostumeShopScript>();
        CharacterShopScene characters = panel.AddComponent<CharacterShopScene>();
        Wire(characters, shop);
        costumes.selectedParent = Add(panel, "CostumeMarker");
        foreach (string kind in Kinds)
        {
            Box(panel, "CharacterButton_" + kind, "Sprite_BG", "Sprite_Avatar");
        }
        Box(panel, "BuyButton");
        Box(panel, "EquipButton");
        foreach (string sprite in new[] { "ThemeTickSprite", "ArrowSprite", "CostumeTickSprite" })
        {
            Add(panel, sprite, typeof(UISprite));
        }
        GameObject column = Add(panel, "CostumeButtonParent");
        foreach (string slot in new[] { "One", "Two", "Three", "Four" })
        {
            Add(Box(column, "CostumeButton_" + slot, "Sprite_BG", "Sprite_Costume"), "Label", typeof(UILabel));
        }
        // Each character model, hidden until the screen shows it, wears its first costume; the
        // Disco and Retro names cross.
        string[] meshes = { "default_high", "retro_high", "disco_high", "cool_high", "DUBFX" };
        // Each model's mesh gets the first-material name at the same index, so the Retro model
        // wears MAT_Retro_01 on a mesh named retro_high.
        string[] firstMaterials = { "MAT_Default_01", "MAT_Retro_01", "MAT_Disco_01", "MAT_Street_01", "Dub_FX_Base" };
        for (int i = 0; i < Kinds.Length; i++)
        {
            GameObject model = Add(panel, "Parent" + Kinds[i]);
            // Models are added in Kinds order, so characterPrefabs[i] goes with CharacterButton_ +
            // Kinds[i].
            characters.characterPrefabs.Add(model);
            model.SetActive(false);
            Add(model, meshes[i], typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>().material = Material(firstMaterials[i]);
        }
        // This adds 4 × 4 materials in Default, Retro, Disco, Street order, then Dub_FX_Base: 17
        // in all, the same as the catalog's costume count.
        foreach (string set in new[] { "Default", "Retro", "Disco", "Street" })
        {
            for (int n = 1; n <= 4; n++)
            {
                costumes.costumeMaterials.Add(Material("MAT_" + set + "_0" + n));
            }
        }
        costumes.costumeMaterials.Add(Material("Dub_FX_Base"));

        GameObject stages = Add(root, "EnvironmentPanel");
        VenueShopScene venues = stages.AddComponent<VenueShopScene>();
        Wire(venues, shop);
        foreach (string kind in Kinds)
        {
            Box(stages, "VenueButton_" + kind, "Sprite_BG");
            // The DubFX venue's parent is named ParentVenueDub, after the Replace.
            venues.venuePrefabs.Add(Add(stages, "ParentVenue" + kind.Replace("DubFX", "Dub")));
        }
        Box(stages, "SaveButton");
        Box(stages, "CancelButton");
        Add(stages, "VenueTickSprite", typeof(UISprite));

        root.SetActive(true);
        RunFrames(200);
        return profile;
    }

    [Fact]
    public void TheCreatorWritesTheShippedCatalogAndTheShopReadsItsItemsAndPrices()
    {
        // The creator writes under the working directory; the copy beside the test assembly is the
        // reference it must match byte for byte.
        string resource = Path.Combine("Assets", "Data", "Resources", "ShopData.bytes");
        string workingFolder = Directory.GetCurrentDirectory();
        Directory.CreateDirectory(dataPath);
        // The working directory is process-wide; it is put back in finally so a failing frame
        // cannot leave later tests in dataPath.
        Directory.SetCurrentDirectory(dataPath);
        try
        {
            new GameObject("ShopDataFileCreator", typeof(ShopDataFileCreator));
            RunFrames(1);
        }
        finally
        {
            Directory.SetCurrentDirectory(workingFolder);
        }
        Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, resource)), File.ReadAllBytes(Path.Combine(dataPath, resource)));

        Shop catalog = Singleton<ShopManager>.Instance.ShopData;
        Assert.Equal(new[] { 0, 250, 500, 750, 1000 }, catalog.Themes.Select(t => t.Price));
        Assert.Equal(new[] { 0, 750, 750, 750, 1000 }, catalog.Venues.Select(v => v.Price));
        // Four costumes per set, each starting at 0 and rising to 150, then a free Dub costume at
        // index 16.
        Assert.Equal(new[] { 0, 100, 100, 150, 0, 100, 100, 150, 0, 100, 100, 150, 0, 100, 100, 150, 0 }, catalog.Costumes.Select(c => c.Price));
        Assert.Equal("themeRetro Raver Character", catalog.Themes[1].ID + " " + catalog.Themes[1].Name);
        Assert.Equal("clothesDub1", catalog.Costumes[16].ID);
        // Of the venues, the first starts equipped and the second does not.
        Assert.True(catalog.Venues[0].IsEquipped && !catalog.Venues[1].IsEquipped);
    }

    [Fact]
    public void BuyingACharacterACostumeAndAVenueSpendsCoinsUnlocksEquipsAndIsSaved()
    {
        // The achievement manager has to exist before the shop so the venue purchase can award its
        // badge.
        Add(null, "AchievementManager", typeof(AchievementManager));
        Shop(2000);

        Press("CharacterPanel/CharacterButton_Retro");
        Assert.Equal("Raver Character 250 [Credits]", Label("BioName") + " " + Label("PriceLabel"));
        Press("CharacterPanel/BuyButton");
        Assert.Equal("Item Bought!", Label("GenericPopup/Header"));
        Press("GenericPopup/CancelButton");
        Press("CharacterPanel/CostumeButtonParent/CostumeButton_Two");
        Assert.Equal("Raver Variation 2 100 [Credits]", Label("BioName") + " " + Label("PriceLabel"));
        Press("CharacterPanel/BuyButton");
        // The bought slot shows its costume again under the popup.
        Assert.True(root.transform.Find("CharacterPanel/CostumeButtonParent/CostumeButton_Two/Sprite_Costume").gameObject.activeSelf);
        Press("GenericPopup/CancelButton");

        Press("EnvironmentOptionsTab");
        Assert.False(root.transform.Find("CharacterPanel").gameObject.activeSelf);
        Press("EnvironmentPanel/VenueButton_Disco");
        Press("EnvironmentPanel/SaveButton");
        Assert.Equal("Item Bought!", Label("GenericPopup/Header"));
        RunFrames(120);
        // 250, 100 and 750 spent; the venue's badge paid 10.
        Assert.Equal("910", Label("CoinBasketLabel"));
        // After the purchases the catalog still lists 17 distinct costume IDs.
        Assert.Equal(17, Singleton<ShopManager>.Instance.ShopData.Costumes.Select(c => c.ID).Distinct().Count());

        // With the singleton cleared, the profile below comes from a new manager rather than the
        // one the shop changed in memory.
        SetStatic(typeof(Singleton<ProfileManager>), "instance", null);
        Profile saved = Singleton<ProfileManager>.Instance.GetProfile(0);
        Assert.Equal(910, saved.CoinsEarned);
        Assert.Equal(new[] { "themeRetro", "clothesRetro2", "venueDisco" }, saved.UnlockedItems.Where(i => i.IsEquipped).Select(i => i.ID));
        // Retro's first costume, free in the catalog, is unlocked without being bought.
        Assert.True(saved.IsItemUnlocked("clothesRetro1"));
        Assert.Equal(1, saved.GetAchievementByID("ACH64").Badges);

        // Opened again, the shop dresses the character in the equipped costume.
        UnityEngine.Object.Destroy(root);
        RunFrames(1);
        Shop(910);
        // The mesh under ParentRetro is disco_high because the names cross. " (Instance)" is the
        // suffix Unity gives a material copied through the renderer.
        Assert.Equal("MAT_Disco_02 (Instance)", root.transform.Find("CharacterPanel/ParentRetro/disco_high").GetComponent<SkinnedMeshRenderer>().sharedMaterial.name);
    }

    [Fact]
    public void LeavingABoxPutsBackTheSelectedItemsText()
    {
        Shop(0);
        UISelectableBox retro = root.transform.Find("CharacterPanel/CharacterButton_Retro").GetComponent<UISelectableBox>();
        string selected = Label("BioName");
        // The hover handlers are called directly, with the box passed as its own argument.
        retro.OnCursorEntered(retro);
        Assert.NotEqual(selected, Label("BioName"));
        retro.OnCursorExited(retro);
        Assert.Equal(selected, Label("BioName"));

        Press("EnvironmentOptionsTab");
        UISelectableBox disco = root.transform.Find("EnvironmentPanel/VenueButton_Disco").GetComponent<UISelectableBox>();
        disco.OnCursorEntered(disco);
        Assert.Equal("Disco Gym 750 [Credits]", Label("BioName") + " " + Label("PriceLabel"));
        disco.OnCursorExited(disco);
        // On exit the text returns to the equipped venue, "The Arena", with "Unlocked!" where a
        // price would go.
        Assert.Equal("The Arena Unlocked!", Label("BioName") + " " + Label("PriceLabel"));
    }

    [Fact]
    public void TooFewCoinsAndAnUnownedCharacterChangeNothingAndOnlyOwnedItemsEquip()
    {
        Profile profile = Shop(200);
        // UserData0.data is profile 0's save; it must not exist until something is equipped.
        string save = Path.Combine(SaveFolder(), "UserData0.data");

        Press("CharacterPanel/CharacterButton_Disco");
        // Disco costs 500, more than the 200 coins, so the purchase below fails.
        Assert.Equal("500 [Credits]", Label("PriceLabel"));
        Press("CharacterPanel/BuyButton");
        Assert.Equal("Unsuccessful", Label("GenericPopup/Header"));
        Press("GenericPopup/CancelButton");
        // The unowned character's costume column is switched off.
        Press("CharacterPanel/CostumeButtonParent/CostumeButton_Two");
        // Pressing a costume of the unowned character leaves the bio text unchanged.
        Assert.Equal("Retro Character", Label("BioName"));
        Press("CharacterPanel/EquipButton");
        Assert.Equal("Items Not Equipped", Label("GenericPopup/Header"));
        // Coins, the 3 unlocked items and the active theme are all unchanged after both failures.
        Assert.Equal(200, profile.CoinsEarned);
        Assert.Equal(3, profile.UnlockedItems.Count);
        Assert.Equal("themeDefault", profile.GetActiveItem("t").ID);
        Assert.False(File.Exists(save));

        Press("GenericPopup/CancelButton");
        // Default is owned, so equipping it succeeds, and this is the first step that writes the
        // save file.
        Press("CharacterPanel/CharacterButton_Default");
        Press("CharacterPanel/EquipButton");
        Assert.Equal("Items Equipped", Label("GenericPopup/Header"));
        Assert.True(File.Exists(save));
    }
}
