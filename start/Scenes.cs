// The host part's scenes: engine scenes are not written, so the objects that each scene would hold
// are built here in code, with their serialized fields wired as the scene would. The start and the
// tests load them the same way.
using UnityEngine;
using UnityEngine.StandIn;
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
    }

    /// <summary>Scene 1: the main controller with its cameras and UI canvas.</summary>
    public static TallenorMainController BuildMain()
    {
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
        Player.SetField(controller, "m_UICamera", uiCamera.AddComponent<Camera>());
        Player.SetField(controller, "m_CanvasUI", canvas.AddComponent<Canvas>());
        root.SetActive(true);
        return controller;
    }
}
