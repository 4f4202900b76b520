// The host part's scenes: engine scenes are not written, so the objects that each scene would hold
// are built here in code, with their serialized fields wired as the scene would. The start and the
// tests load them the same way.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using ZenmeNia;

public static partial class Scenes
{
    /// <summary>Builds each scene the game asks for once the old scene's objects are gone.</summary>
    public static void Install()
    {
        Player.SceneLoader = Load;
    }

    static void Load(object scene)
    {
        if (scene is int index && index == 1) BuildMain();
        else if ("Map".Equals(scene)) BuildMap();
        else if ("Contest".Equals(scene)) BuildContest();
        else if ("Bakery_Common".Equals(scene)) BuildBakery();
    }

    /// <summary>Scene 0: the object holding GameStartup, and a canvas with the title and content logos, each picked by the device language.</summary>
    public static Game.GameStartup BuildStartup()
    {
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        foreach (string key in new[] { "tex_logo_title", "tex_logo_content" })
        {
            Image image = Child(canvas, key).AddComponent<Image>();
            image.material = new Material((Shader)null);
            var logo = image.gameObject.AddComponent<SetLogoByLanguage>();
            logo.key = key;
            logo.isFirstScene = true;
        }
        return new GameObject("GameStartup").AddComponent<Game.GameStartup>();
    }

    /// <summary>Scene 1: the main controller with its cameras and UI canvas (seen by the orthographic, pixel-sized UI camera) holding the debug god and store-reset buttons, and the popups any scene opens.</summary>
    public static TallenorMainController BuildMain()
    {
        PutPopups();
        var root = new GameObject("TallenorMainController");
        root.SetActive(false);

        var mainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
        mainCamera.transform.SetParent(root.transform, false);
        mainCamera.transform.localPosition = new Vector3(0f, 1f, -10f);
        var uiCamera = new GameObject("UICamera");
        uiCamera.transform.SetParent(root.transform, false);
        uiCamera.transform.localPosition = new Vector3(0f, 100f, -10f);
        var canvas = new GameObject("Canvas_UI");
        canvas.transform.SetParent(uiCamera.transform, false);

        var controller = root.AddComponent<TallenorMainController>();
        Player.SetField(controller, "m_MainCamera", mainCamera.AddComponent<Camera>());
        var uiCam = uiCamera.AddComponent<Camera>();
        uiCam.orthographic = true;
        uiCam.orthographicSize = Screen.height / 2f;
        Player.SetField(controller, "m_UICamera", uiCam);
        var canvasUI = canvas.AddComponent<Canvas>();
        canvasUI.worldCamera = uiCam;
        Player.SetField(controller, "m_CanvasUI", canvasUI);
        UIButton<TempGodButton>(canvas, "TempGodButton");
        UIButton<StoreResetButton>(canvas, "StoreResetButton");
        root.SetActive(true);
        return controller;
    }

    /// <summary>The contest scene: its manager with the talk bubble, the skip button, the vote step
    /// (title, VS badge, two vote buttons with their shares, six round ticks, two plates) and three
    /// result podiums, the countdown and an event system; and the popups and rival dishes it loads.</summary>
    public static ContestSceneManager BuildContest()
    {
        PutContestPopups();
        PutContestKits();
        var root = new GameObject("ContestScene");
        root.SetActive(false);
        Child(root, "EventSystem").AddComponent<EventSystem>();
        GameObject ui = Child(root, "Canvas");
        ui.AddComponent<Canvas>();

        GameObject talk = Child(ui, "TalkUi");
        Child(talk, "TalkText").AddComponent<Text>();
        Child(talk, "TalkButton").AddComponent<Button>();
        GameObject next = Child(ui, "ContestNext");
        next.AddComponent<TallenorUINormalButton>();

        GameObject voteUi = Child(ui, "VoteStep");
        voteUi.AddComponent<CanvasGroup>();
        var vote = voteUi.AddComponent<ContestVoteStepManager>();
        Player.SetField(vote, "selfCanvas", voteUi.AddComponent<Canvas>());
        Player.SetField(vote, "voteTitleUi", Child(voteUi, "VoteTitle"));
        Player.SetField(vote, "nextButton", next);
        Player.SetField(vote, "voteVsUi", Child(voteUi, "VoteVs"));
        Player.SetField(vote, "voteBottomUi", Child(voteUi, "VoteBottom"));
        foreach (string side in new[] { "Left", "Right" })
        {
            GameObject group = Child(voteUi, "Vote" + side);
            GameObject button = Child(Child(group, "Vote" + side + "BtnParent"), "Vote" + side + "Btn");
            Child(Child(group, "Vote" + side + "Num"), "Vote" + side + "Text").AddComponent<Text>();
            Player.SetField(vote, "vote" + side + "Btn", button.AddComponent<Button>());
            Player.SetField(vote, "vote" + side + "Area", Child(voteUi, "Vote" + side + "Area").AddComponent<Button>());
            Player.SetField(vote, "vote" + side + "Particle", Child(group, "Particle").AddComponent<ParticleSystem>());
            Player.SetField(vote, "voteFood" + side + "Particle", Child(group, "FoodParticle").AddComponent<ParticleSystem>());
            GameObject plate = Child(root, side.ToLower() + "Plate");
            Child(plate, "Shadow");
            Player.SetField(vote, side.ToLower() + "Plate", plate);
        }
        var ticks = new GameObject[6];
        for (int i = 0; i < ticks.Length; i++)
        {
            ticks[i] = Child(voteUi, "VoteComplete" + i);
            Child(ticks[i], "Particle").AddComponent<ParticleSystem>();
        }
        Player.SetField(vote, "voteCompleteUis", ticks);
        Player.SetField(vote, "voteBtnScaleCurve", AnimationCurve.Linear(0f, 1f, 1f, 1f));

        var plates = new ContestResultModel[3];
        for (int i = 0; i < plates.Length; i++)
        {
            GameObject podium = Child(root, "ResultPlate" + i);
            podium.transform.localPosition = new Vector3(i - 1f, 0.4f, 0f);
            Child(podium, "Top").transform.localPosition = Vector3.up * 0.5f;
            Child(podium, "Particle").AddComponent<ParticleSystem>();
            podium.AddComponent<MeshRenderer>().materials = new[] { new Material((Shader)null), new Material((Shader)null) };
            plates[i] = podium.AddComponent<ContestResultModel>();
            var ranks = new GameObject[3];
            for (int r = 0; r < ranks.Length; r++) ranks[r] = Child(podium, "Rank" + r);
            plates[i].scoreModels = ranks;
        }

        GameObject count = Child(ui, "CountDown");
        var sprites = new Sprite[3];
        for (int i = 0; i < sprites.Length; i++) sprites[i] = Sprite.Create(null, new Rect(0f, 0f, 100f, 100f), Vector2.zero);

        var manager = root.AddComponent<ContestSceneManager>();
        manager.talkUiParent = talk;
        manager.nextButtonUi = next;
        manager.handTip = Child(ui, "HandTip");
        manager.voteStepManager = vote;
        manager.resultStepUiParent = Child(ui, "ResultStep");
        manager.resultPlates = plates;
        manager.contestTable = Child(root, "ContestTable");
        manager.resultGrayBg = Child(ui, "ResultGrayBg");
        manager.countDownImage = count.AddComponent<Image>();
        manager.countDownSprites = sprites;
        manager.resultParticle = Child(root, "ResultParticle").AddComponent<ParticleSystem>();
        root.SetActive(true);
        return manager;
    }
}
