using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>The host's part: starts at scene 0, runs the frames and takes one typed command a line.</summary>
public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null) Run(line);
    }

    public static void Start()
    {
        Engine.Reset();
        Screen.width = 1920;
        Screen.height = 1080;
        Input.mousePosition = new Vector3(960, 540);
        Scenes.Register();
        SceneManager.LoadSceneAsync(0, LoadSceneMode.Single);
        Engine.Frame();
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Application.quitRequested; i++) Engine.Frame();
    }

    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        Console.WriteLine("> " + line);
        switch (w[0])
        {
            case "press":
                Input.PressKey(Enum.Parse<KeyCode>(w[1]));
                break;
            case "click":
                Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]));
                Input.SetMouseButton(0, true);
                Engine.Frame();
                Input.SetMouseButton(0, false);
                break;
            case "aim":
            case "unaim":
                Input.SetMouseButton(1, w[0] == "aim");
                break;
            case "look":
                Input.SetAxis("Mouse X", Number(w[1]));
                Input.SetAxis("Mouse Y", Number(w[2]));
                break;
            case "scroll":
                Input.mouseScrollDelta = new Vector2(0, Number(w[1]));
                break;
            case "mouse":
                Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]));
                break;
            case "card":
                PhotoInstance card = PhotoUI.instance?.photos[int.Parse(w[1])];
                if (card == null || card.state == PhotoUIState.hidden || !card.gameObject.activeInHierarchy) Console.WriteLine("card not shown");
                else if (w[2] == "hover") card.InteractStartHover();
                else if (w[2] == "leave") card.InteractEndHover();
                else card.InteractClick();
                break;
            case "button":
                UIButton button = UnityEngine.Object.FindObjectsOfType<UIButton>().FirstOrDefault(b => b.name == w[1]);
                if (button == null) Console.WriteLine("no button " + w[1] + " shown");
                else button.onClick();
                break;
            case "wait":
                Frames((int)MathF.Round(Number(w[1]) / Engine.FrameTime) - 1);
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                Console.WriteLine("unknown command " + w[0]);
                return;
        }
        Frames(1);
    }

    static string At(Vector3 p) => $"({p.x:F1}, {p.y:F1}, {p.z:F1})";

    /// <summary>What a player would see: scenes, panels, texts on screen, the album, the player and the tagged objects.</summary>
    public static string Show()
    {
        var o = new System.Text.StringBuilder();
        o.AppendLine("scenes: " + string.Join(", ", SceneManager.loadedBuildIndices));
        GameObject[] all = UnityEngine.Object.FindObjectsOfType<GameObject>();
        string vignette = all.Any(g => g.name == "Vignette") ? "shown" : "hidden";
        o.AppendLine($"menu: {On(Scenes.menu)}, hud: {On(Scenes.hud)}, flash: {On(Scenes.flash)}, vignette: {vignette}, cursor: {Cursor.lockState}");
        o.AppendLine("cameras: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled)
            .Select(c => $"{c.name} at {At(c.transform.position)} turned {At(c.transform.eulerAngles)} fov {c.fieldOfView:F1}" + (c.GetComponent<FMODUnity.StudioListener>()?.enabled == true ? " listener" : ""))));
        o.AppendLine("buttons: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<UIButton>().Where(b => b.isActiveAndEnabled).Select(b => b.name)));
        foreach (TMP_Text t in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
            if (t.isActiveAndEnabled && t.text != "" && t.GetComponentInParent<Canvas>()?.enabled != false)
                o.AppendLine($"text {t.name} ({t.fontSize:F0}): {t.text.Replace("\n", " | ")}");
        if (PhotoUI.instance != null && Scenes.hud.activeInHierarchy)
            o.AppendLine("cards: " + string.Join(" ", PhotoUI.instance.photos.Select(p => p.state)));
        foreach (PlayerControl p in UnityEngine.Object.FindObjectsOfType<PlayerControl>())
            o.AppendLine($"player: {p.state} at {At(p.transform.position)}, photo camera {At(p.photoCamera.transform.eulerAngles)} fov {p.photoCamera.fieldOfView:F1}");
        Camera view = Camera.main;
        foreach (GameObject g in all.Where(g => g.tag != "Untagged" || g.GetComponent<UnityEngine.AI.NavMeshAgent>() != null))
        {
            Vector3 s = view == null ? default : view.WorldToScreenPoint(g.transform.position);
            string screen = s.z > 0 ? $" screen ({s.x:F0}, {s.y:F0})" : "";
            string hidden = g.GetComponent<MeshRenderer>()?.enabled == false ? " hidden" : "";
            o.AppendLine($"{g.name} [{g.tag}] at {At(g.transform.position)}{screen}{hidden}");
        }
        return o.ToString();
    }

    static string On(GameObject g) => g.activeInHierarchy ? "shown" : "hidden";
}
