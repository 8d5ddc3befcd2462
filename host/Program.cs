// The start: a console program that plays the Unity player's part for the game in src/.
// It builds the objects the first scene holds, runs frames on the engine stand-in's simulated clock,
// prints the screen, and passes on the player's clicks and drags read from standard input, one
// command a line (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    // What the last printed screen numbered: clickable items, hand cards, characters, card slots.
    static readonly List<GameObject> items = new List<GameObject>();
    /// <summary>
    /// Filled by PrintBattle in the order the cards sit under HandCardDeck; "play" and "drag"
    /// choose from it by the 1-based number printed after "hand".
    /// </summary>
    static readonly List<CardView> hand = new List<CardView>();
    static readonly List<CharacterView> characters = new List<CharacterView>();
    static readonly List<GameObject> slots = new List<GameObject>();
    /// <summary>
    /// Set by Print for each top-level view before PrintTree walks it; while true, PrintTree still
    /// prints texts but gives out no item numbers, so nothing under an overlay can be chosen by
    /// number.
    /// </summary>
    static bool covered;

    static void Main()
    {
        // UTF-8 output lets localized, non-ASCII card and relic names print as they are.
        Console.OutputEncoding = Encoding.UTF8;
        // The frames of start-up (splash, loading) run before the first screen, so the first
        // printed screen already shows where the game settles.
        StartScene();
        Run();
        Print();
        string line;
        // Input ends at end of stream (ReadLine gives null) or at "quit"; both leave without
        // running more frames.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with '#' are skipped without echo, frames or a new
            // screen, so a script can hold notes.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            // Apply returns null on success or a message; after an error no frames run and no
            // screen is printed, so the numbers of the last screen stay valid for the next line.
            string error = Apply(line);
            if (error != null)
            {
                Console.WriteLine("! " + error);
                continue;
            }
            Run();
            Print();
        }
    }

    /// <summary>
    /// Starts empty, so the first non-empty list of Canvas views found by Run is always printed.
    /// </summary>
    static string lastViews = "";

    /// <summary>
    /// Frames until idle (Engine.RunUntilIdle), so that each change of the views under Canvas (a
    /// splash, a loading screen) shows as a line while it happens.
    /// </summary>
    static void Run()
    {
        // The callback joins the names of the active, non-floating Canvas children and prints them
        // only when the list differs from the one before; e.g. "SplashView" then "LoadingView"
        // print as two lines, each with the clock time.
        Engine.RunUntilIdle(() =>
        {
            GameObject canvas = GameObject.Find("Canvas");
            // Until a Canvas exists nothing is compared or printed.
            if (canvas == null) return;
            string views = string.Join(", ", Children(canvas.transform).Where(v => v.gameObject.activeSelf && !Floating(v)).Select(v => v.name));
            if (views != lastViews) Console.WriteLine("~ t=" + Time.time.ToString("0.0") + "s screen: " + views);
            lastViews = views;
        });
    }

    /// <summary>The objects the scene holds before the first frame (engine.md 1.1).</summary>
    static void StartScene()
    {
        GameObject cameraObject = new GameObject("Main Camera");
        // Unity's Camera.main finds the camera by this tag.
        cameraObject.tag = "MainCamera";
        Camera camera = cameraObject.AddComponent<Camera>();
        CameraScale cameraScale = cameraObject.AddComponent<CameraScale>();

        GameObject canvasObject = new GameObject("Canvas");
        canvasObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        canvasObject.AddComponent<Canvas>().worldCamera = camera;
        canvasObject.AddComponent<GraphicRaycaster>();
        canvasObject.AddComponent<CanvasScaler>();
        CanvasScale canvasScale = canvasObject.AddComponent<CanvasScale>();

        new GameObject("EventSystem").AddComponent<EventSystem>();

        GameObject managerObject = new GameObject("GameManager");
        // Components added to an inactive object get no Awake until it is activated, so the two
        // scale references are in place before GameManager's Awake runs.
        managerObject.SetActive(false);
        GameManager manager = managerObject.AddComponent<GameManager>();
        manager.CameraScale = cameraScale;
        manager.CanvasScale = canvasScale;
        managerObject.SetActive(true);
    }

    static string Apply(string line)
    {
        // Empty entries are dropped, so doubled spaces do not shift the arguments; Main never
        // passes an empty line, so w[0] exists.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "click":
                {
                    // Numbers refer to the items list of the last printed screen.
                    GameObject go = Pick(items, w, 1, out string error);
                    if (go == null) return error;
                    return Engine.Click(go) ? null : "item " + w[1] + " cannot be clicked now";
                }
            case "play":
                {
                    CardView card = Pick(hand, w, 1, out string error);
                    if (card == null) return error;
                    if (w.Length < 3) return "usage: play CARD TARGET|none";
                    // Without a target the drag goes straight up 400 units of screen space from
                    // the card's own screen position.
                    Vector2 from = Engine.WorldToScreen(card.transform.position);
                    Vector2 to = from + new Vector2(0, 400);
                    GameObject hit = null;
                    if (w[2] != "none")
                    {
                        CharacterView target = Pick(characters, w, 2, out error);
                        if (target == null) return error;
                        // The drop reports the first collider in the target's children as the hit
                        // object, or none if it has no collider.
                        Collider collider = target.GetComponentInChildren<Collider>();
                        hit = collider == null ? null : collider.gameObject;
                        Vector2 at = Engine.WorldToScreen(target.transform.position);
                        // The drag ends on the target's x and never less than 400 above the card;
                        // e.g. card at (500,100), target at (900,300) gives to = (900,500).
                        to = new Vector2(at.x, Math.Max(at.y, from.y + 400));
                    }
                    return Engine.Drag(card.gameObject, to, hit, null) ? null : "card " + w[1] + " cannot be dragged now";
                }
            case "drag":
                {
                    CardView card = Pick(hand, w, 1, out string error);
                    if (card == null) return error;
                    // Slot numbers are the "(slot N)" lines PrintTree wrote.
                    GameObject slot = Pick(slots, w, 2, out error);
                    if (slot == null) return error;
                    Vector2 to = Engine.WorldToScreen(slot.transform.position);
                    return Engine.Drag(card.gameObject, to, null, slot) ? null : "card " + w[1] + " cannot be dragged now";
                }
            case "tap":
                Engine.Tap();
                return null;
            case "toggle":
                {
                    GameObject go = Pick(items, w, 1, out string error);
                    if (go == null) return error;
                    Toggle toggle = Own<Toggle>(go);
                    if (toggle == null) return "item " + w[1] + " is not a toggle";
                    if (!Engine.IsClickable(go)) return "item " + w[1] + " cannot be used now";
                    // With a third word, only "on" turns it on and any other word turns it off;
                    // without one the toggle flips.
                    toggle.isOn = w.Length > 2 ? w[2] == "on" : !toggle.isOn;
                    return null;
                }
            case "slide":
                {
                    GameObject go = Pick(items, w, 1, out string error);
                    if (go == null) return error;
                    Slider slider = Own<Slider>(go);
                    if (slider == null) return "item " + w[1] + " is not a slider";
                    // The invariant culture makes "0.5" parse the same on every system locale.
                    if (w.Length < 3 || !float.TryParse(w[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float value)) return "usage: slide N VALUE";
                    if (!slider.interactable) return "item " + w[1] + " cannot be used now";
                    slider.value = value;
                    return null;
                }
            case "type":
                {
                    GameObject go = Pick(items, w, 1, out string error);
                    if (go == null) return error;
                    InputField input = Own<InputField>(go);
                    if (input == null) return "item " + w[1] + " is not an input field";
                    // The words after the number are joined by single spaces, so runs of spaces
                    // collapse; "type N" alone clears the field.
                    input.text = w.Length > 2 ? string.Join(" ", w.Skip(2)) : "";
                    return null;
                }
            case "wait":
                {
                    if (w.Length < 2 || !float.TryParse(w[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds)) return "usage: wait SECONDS";
                    // Steps the clock until it reaches the end time; e.g. "wait 2" at t=3.5 steps
                    // until Time.time is at least 5.5, while zero or a negative number steps
                    // nothing. Main then still runs frames until idle.
                    float end = Time.time + seconds;
                    while (Time.time < end) Engine.Step();
                    return null;
                }
            default:
                return "unknown command: " + w[0] + " (click N, play CARD TARGET, drag CARD SLOT, tap, toggle N [on|off], slide N VALUE, type N TEXT, wait SECONDS, quit)";
        }
    }

    /// <summary>
    /// Numbers are 1-based; the same message covers a missing or non-numeric argument, and
    /// out-of-range numbers, null entries and entries whose UnityEngine.Object comparison gives
    /// null are refused by number.
    /// </summary>
    static T Pick<T>(List<T> list, string[] w, int index, out string error) where T : class
    {
        error = null;
        if (w.Length <= index || !int.TryParse(w[index], out int n)) { error = "a number is missing"; return null; }
        if (n < 1 || n > list.Count || list[n - 1] == null || (list[n - 1] as UnityEngine.Object) == null)
        {
            error = "no such number: " + n;
            return null;
        }
        return list[n - 1];
    }

    // ---- the screen ----

    static void Print()
    {
        // All four lists are rebuilt on every print, so a number means what the latest screen
        // showed.
        items.Clear();
        hand.Clear();
        characters.Clear();
        slots.Clear();
        StringBuilder sb = new StringBuilder();
        sb.Append("==== t=").Append(Time.time.ToString("0.0")).Append("s");
        sb.Append(" gold=").Append(Global.Gold).Append(" repute=").Append(Global.Repute);
        if (Global.InAdventure)
        {
            // The coin counter reads as 0 while the run has none.
            sb.Append(" | run: coins=").Append(AdventureData.Coins == null ? 0 : AdventureData.Coins.GetValue());
            if (AdventureData.heroData != null) sb.Append(" hp=").Append(AdventureData.heroData.health.GetValue()).Append('/').Append(AdventureData.heroData.health.GetMaxValue());
            sb.Append(" action points=").Append(AdventureData.actionPoint).Append(" stage=").Append(AdventureData.Stage).Append(" level=").Append(AdventureData.level);
        }
        sb.AppendLine();

        GameObject canvas = GameObject.Find("Canvas");
        if (canvas != null)
        {
            // A full-screen overlay (the battle's MaskView, a tutorial hint's MaskImage) takes the
            // clicks meant for the views below it, as its image does in the game's prefabs.
            List<Transform> views = Children(canvas.transform).Where(v => v.gameObject.activeSelf && !Floating(v)).ToList();
            // shownFloating.Add is false for an object already shown, so each damage number or
            // condition icon is printed on one screen only; the set is never cleared.
            foreach (Transform floating in Children(canvas.transform).Where(v => Floating(v) && shownFloating.Add(v.gameObject)))
            {
                sb.Append("floating: ").AppendLine(Describe(floating.gameObject, null) ?? floating.name);
            }
            // Views before the last overlay are covered; e.g. [BattleView, MaskView, DeckView]
            // gives top=1, covering BattleView but not MaskView or DeckView. With no overlay top
            // is -1 and nothing is covered.
            int top = views.FindLastIndex(v => v.name == "MaskView" || (v.name == "TutorialView" && v.Find("MaskImage") != null && v.Find("MaskImage").gameObject.activeSelf));
            for (int i = 0; i < views.Count; i++)
            {
                sb.Append("[").Append(views[i].name).AppendLine(i < top ? "] (under an overlay)" : "]");
                covered = i < top;
                PrintTree(sb, views[i], views[i], "  ");
            }
        }
        PrintBattle(sb);
        foreach (string log in Engine.TakeLog()) sb.Append("log: ").AppendLine(log);
        sb.AppendLine("----");
        Console.Write(sb.ToString());
    }

    static readonly HashSet<GameObject> shownFloating = new HashSet<GameObject>();

    /// <summary>A damage number or condition icon that floats over a character (shown once).</summary>
    static bool Floating(Transform t)
    {
        return t.name == "DamageText(Clone)" || t.name == "AddConditionImage(Clone)";
    }

    static IEnumerable<Transform> Children(Transform t)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++) list.Add(t.GetChild(i));
        return list;
    }

    /// <summary>Texts, then numbered items, of one view, depth first in sibling order.</summary>
    static void PrintTree(StringBuilder sb, Transform view, Transform t, string indent, bool itemsOnly = false)
    {
        // An inactive object hides its whole subtree, so its children are not walked.
        if (!t.gameObject.activeInHierarchy) return;
        GameObject go = t.gameObject;
        CardView card = Own<CardView>(go);
        if (card != null && card.transform.parent != null && card.transform.parent.parent != null && card.transform.parent.parent.name == "HandCardDeck")
        {
            return; // a hand card: printed with the battle
        }
        // A CardSlot counts everywhere except in BattleDeckView, where only slots under
        // PickCardView do.
        bool slot = go.name == "CardSlot" && (view.name != "BattleDeckView" || Path(view, t).StartsWith("PickCardView/"));
        if (slot) slots.Add(go);
        // Inside a card or relic only items print; otherwise the label is the object's own text,
        // card or relic, or else a map point.
        string label = itemsOnly ? null : Describe(go, card) ?? MapPoint(view, t);
        // Under an overlay an object still prints its label but gets no item number.
        string item = covered ? null : ItemKind(go);
        if (item != null)
        {
            items.Add(go);
            sb.Append(indent).Append('[').Append(items.Count).Append("] ").Append(item).Append(' ').Append(Path(view, t));
            if (label != null) sb.Append(" : ").Append(label);
            sb.AppendLine();
        }
        else if (label != null)
        {
            sb.Append(indent).Append(label).AppendLine();
        }
        // A card's or relic's own texts are in its label; a button placed on it still shows.
        if (card != null || Own<RelicsView>(go) != null) itemsOnly = true;
        // The slot number follows the object's line, matching its place in slots.
        if (slot) sb.Append(indent).Append("(slot ").Append(slots.Count).AppendLine(")");
        foreach (Transform child in Children(t)) PrintTree(sb, view, child, indent, itemsOnly);
    }

    /// <summary>The object's own component, if it has one (GetComponent would add one to a placeholder).</summary>
    static T Own<T>(GameObject go) where T : Component
    {
        // Components on descendants are skipped; only one on go itself is returned.
        foreach (T c in go.GetComponentsInChildren<T>())
        {
            if (c.gameObject == go) return c;
        }
        return null;
    }

    static string Path(Transform view, Transform t)
    {
        // Builds names from just below the view down to t; e.g. MapView with t at 2_3/Image gives
        // "2_3/Image", and the view itself gives its own name.
        string path = t.name;
        for (Transform p = t.parent; p != null && p != view; p = p.parent) path = p.name + "/" + path;
        return t == view ? view.name : path;
    }

    /// <summary>What a player can do with the object, or null.</summary>
    static string ItemKind(GameObject go)
    {
        // The first kind found decides: toggle, slider, input, button, select, tip. A toggle shows
        // only while clickable, and sliders and inputs show even when they cannot be used.
        Toggle toggle = Own<Toggle>(go);
        if (toggle != null) return Engine.IsClickable(go) ? "toggle " + (toggle.isOn ? "on" : "off") : null;
        Slider slider = Own<Slider>(go);
        if (slider != null) return "slider " + slider.value.ToString("0.##");
        InputField input = Own<InputField>(go);
        if (input != null) return "input \"" + input.text + "\"";
        Button button = Own<Button>(go);
        SelectComponent select = Own<SelectComponent>(go);
        // A button with listeners decides alone, shown only while clickable; one without listeners
        // decides alone unless a SelectComponent sits beside it, which is then tried.
        if (button != null && (Engine.ListenerCount(button.onClick) > 0 || select == null))
        {
            return Engine.ListenerCount(button.onClick) > 0 && Engine.IsClickable(go) ? "button" : null;
        }
        if (select != null && select.enabled && Engine.IsClickable(go)) return select.selectState ? "selected" : "select";
        TipViewHelper tip = Own<TipViewHelper>(go);
        if (tip != null && tip.enabled && Engine.IsClickable(go)) return "tip";
        return null;
    }

    /// <summary>The object's own text, card or relic, or null.</summary>
    static string Describe(GameObject go, CardView card)
    {
        // A card with a model is labelled by CardName before any text on it is looked at.
        if (card != null && card.GetCardModel() != null) return CardName(card);
        RelicsView relics = Own<RelicsView>(go);
        if (relics != null && relics.Relics != null) return "relic " + LocalizationManager.GetParam(relics.Relics.name);
        Text text = Own<Text>(go);
        // Line breaks become " / " so each text stays on one printed line.
        if (text != null && text.enabled && !string.IsNullOrWhiteSpace(text.text)) return "\"" + text.text.Replace("\n", " / ") + "\"";
        TextMesh mesh = Own<TextMesh>(go);
        if (mesh != null && !string.IsNullOrWhiteSpace(mesh.text)) return "\"" + mesh.text + "\"";
        return null;
    }

    /// <summary>A checkpoint's button on the map: its type, cost, and where it stands from the ship.</summary>
    static string MapPoint(Transform view, Transform t)
    {
        if (view.name != "MapView" || t.name != "Image" || t.parent == null || AdventureData.Layers == null) return null;
        // The parent is named "layer_index"; e.g. "2_3" gives layer 2, index 3, and any other form
        // gives no label.
        string[] parts = t.parent.name.Split('_');
        if (parts.Length != 2 || !int.TryParse(parts[0], out int layer) || !int.TryParse(parts[1], out int index)) return null;
        CheckPoint cp = AdventureData.Layers.SelectMany(l => l.m_CheckPoints).FirstOrDefault(p => p != null && p.pointlayer == layer && p.pointIndex == index);
        if (cp == null) return null;
        string where = "";
        CheckPoint ship = AdventureData.currentPoint;
        if (ship != null && ship == cp) where = ", the ship is here";
        else if (ship != null && cp.pointlayer == ship.pointlayer + 1 && ship.connectPointIndexs != null && ship.connectPointIndexs.Contains(cp.pointIndex)) where = ", next";
        // The int cast to CheckPointType prints the enum name; a number with no name, such as 4,
        // prints as the number.
        return "point " + layer + "_" + index + " " + (CheckPointType)cp.type + " cost " + cp.actionPoint + where;
    }

    static string CardName(CardView card)
    {
        Card c = card.GetCardModel();
        return "card " + LocalizationManager.GetParam(c.CardName) + " (" + c.CardType + ", ammo " + card.CalCardAmmo() + ")";
    }

    static void PrintBattle(StringBuilder sb)
    {
        if (!Global.Inbattle) return;
        // Only the first BattleControl found is printed.
        BattleControl battle = (BattleControl)UnityEngine.Object.FindObjectOfType(typeof(BattleControl));
        if (battle == null) return;
        sb.Append("[Battle] ").Append(battle.m_battleProcess).Append(" turn ").Append(battle.TurnCount);
        if (battle.Ammo != null) sb.Append(" ammo ").Append(battle.Ammo.GetValue()).Append('/').Append(battle.Ammo.GetMaxValue());
        GameObject deck = GameObject.Find("HandCardDeck");
        sb.AppendLine();
        if (deck != null)
        {
            foreach (CardView card in deck.GetComponentsInChildren<CardView>())
            {
                hand.Add(card);
                // A card is draggable here only if it has its own DragCompent and the engine finds
                // it clickable.
                bool canDrag = Own<DragCompent>(card.gameObject) != null && Engine.IsClickable(card.gameObject);
                sb.Append("  hand ").Append(hand.Count).Append(": ").Append(CardName(card)).AppendLine(canDrag ? "" : " (cannot be dragged now)");
            }
        }
        // Heroes and enemies share one numbering, heroes first; e.g. with two heroes the first
        // enemy is char 3.
        AddCharacters(sb, battle._battleHeroViews, "hero");
        AddCharacters(sb, battle._battleEnemyViews, "enemy");
    }

    static void AddCharacters(StringBuilder sb, List<CharacterView> views, string side)
    {
        if (views == null) return;
        foreach (CharacterView view in views)
        {
            // Entries with no view or no battle model are skipped and take no number.
            if (view == null || view.characterInBattleModel == null) continue;
            characters.Add(view);
            CharacterInBattleModel model = view.characterInBattleModel;
            sb.Append("  char ").Append(characters.Count).Append(": ").Append(side).Append(' ').Append(LocalizationManager.GetParam(model.Character.Name));
            sb.Append(" hp ").Append(model.health.GetValue()).Append('/').Append(model.health.GetMaxValue());
            if (model.armor != null) sb.Append(" armour ").Append(model.armor.GetValue());
            if (model.isDead) sb.Append(" dead");
            if (model.list_CharacterCondition != null && model.list_CharacterCondition.Count > 0)
            {
                sb.Append(" conditions ").Append(string.Join(", ", model.list_CharacterCondition.Select(c => LocalizationManager.GetParam(c.Name) + "(" + c.BuffDuration + ")")));
            }
            if (side == "enemy")
            {
                // Only enemies show their intention, plus the action number when its text is
                // active and not empty.
                sb.Append(" intent ").Append(view.EnemyIntentions);
                if (view.actionNum != null && view.actionNum.gameObject.activeSelf && !string.IsNullOrEmpty(view.actionNum.text)) sb.Append(' ').Append(view.actionNum.text);
            }
            sb.AppendLine();
        }
    }
}
