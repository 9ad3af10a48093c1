// The garage (GaragePanel): the car list and its row prefab, the filter panel, the selected car's
// display and pie charts, the bottom bar with the owned / not-owned options and the paint bar and
// box. Buttons are named after their GarageButton action; the Cars and Filter buttons are the
// panel's image buttons. A list row is named by the game ("00001. <car name>"); a filter toggle is
// named after its FilterType (PlayerCar = owned cars, Level1..Level10 = classes).
using System.Linq;
using UnityEngine;
using Names = PanelManager.PanelNames;
using Options = GarageButton.GarageButtonOptions;

class GaragePanels : PanelPlaceholder
{
    public override Names[] Panels => new[] { Names.Garage };

    public override void Build(IBasePanel panel)
    {
        GaragePanel garage = (GaragePanel)panel;
        GameObject go = panel.gameObject;
        garage.m_pCarImageButton = ImageButton(go, Options.Cars);
        garage.m_pFilterImageButton = ImageButton(go, Options.Filter);

        // The list sits in its own clipped panel; the grid keeps the order the garage adds cars in.
        garage.m_pCarScrollListPanel = Placeholders.Child(go, "m_pCarScrollListPanel");
        garage.m_pCarScrollListPanel.AddComponent<UIPanel>();
        GameObject list = Placeholders.Child(garage.m_pCarScrollListPanel, "CarScrollList");
        list.AddComponent<UIGrid>().sorted = false;
        CarScrollList scroll = list.AddComponent<CarScrollList>();
        scroll.m_pDragPanel = garage.m_pCarScrollListPanel.AddComponent<UIDraggablePanel>();
        // The row prefab lives beside the panel templates, out of the running scene.
        scroll.m_pCarListItem = Placeholders.Template<CarListItem>(garage, "CarListItem");

        garage.m_pFilterPanel = Placeholders.Child(go, "m_pFilterPanel");
        foreach (GarageFilterToggleState.FilterType type in System.Enum.GetValues(typeof(GarageFilterToggleState.FilterType)))
        {
            GameObject toggle = Placeholders.Child(garage.m_pFilterPanel, type.ToString());
            UIToggleButton button = toggle.AddComponent<UIToggleButton>();
            button.label = Placeholders.Child<UILabel>(toggle, "Label");
            button.label.text = type == GarageFilterToggleState.FilterType.PlayerCar ? "Owned" : "Class " + (int)type;
            toggle.AddComponent<GarageFilterToggleState>().m_Type = type;
        }

        garage.garageBar = Placeholders.Child(go, "garageBar");
        garage.m_pOwnedOptions = Buttons(garage.garageBar, "m_pOwnedOptions", Options.Sell, Options.Paint, Options.Upgrade, Options.Race);
        // GaragePanel ignores its Upgrade and Race actions: the buttons also carry the PanelButton
        // that opens the upgrade screen and the race select.
        Placeholders.Add<PanelButton>(garage.m_pOwnedOptions.transform.Find("Upgrade").gameObject).PanelTarget = Names.GarageUpgrade;
        Placeholders.Add<PanelButton>(garage.m_pOwnedOptions.transform.Find("Race").gameObject).PanelTarget = Names.Race;
        garage.m_pNotOwnedOptions = Buttons(garage.garageBar, "m_pNotOwnedOptions", Options.Buy);
        garage.paintBar = Buttons(go, "paintBar", Options.PaintAccept);
        garage.m_pHueSelection = Placeholders.Child<UISlider>(garage.paintBar, "m_pHueSelection");

        // The colour picker: a shaded box (its renderer takes the hue) with saturation and
        // luminance sliders.
        garage.paintBox = Placeholders.Child(go, "paintBox");
        ColorPicker(garage.paintBox);

        garage.m_PowerChart = Chart(go, "Power", 1);
        garage.m_WeightChart = Chart(go, "Weight", 1);
        garage.m_TractionChart = Chart(go, "Traction", 1);
    }

    public static void ColorPicker(GameObject parent)
    {
        ColorBox box = Placeholders.Child<ColorBox>(parent, "ColorBox");
        box.gameObject.AddComponent<Renderer>();
        box.m_pColorObject = Placeholders.Child(box.gameObject, "m_pColorObject");
        Placeholders.Child<UISlider>(box.m_pColorObject, "Slider0");
        Placeholders.Child<UISlider>(box.m_pColorObject, "Slider1");
    }

    static UIImageButton ImageButton(GameObject parent, Options action)
    {
        UIImageButton image = Placeholders.Child<GarageButton>(parent, action.ToString()).gameObject.AddComponent<UIImageButton>();
        image.gameObject.GetComponent<GarageButton>().Action = action;
        image.target = Placeholders.Child<UISprite>(image.gameObject, "Background");
        image.normalSprite = "button_normal";
        image.hoverSprite = "button_hover";
        image.pressedSprite = "button_pressed";
        return image;
    }

    static GameObject Buttons(GameObject parent, string name, params Options[] actions)
    {
        GameObject group = Placeholders.Child(parent, name);
        foreach (Options action in actions)
            Placeholders.Child<GarageButton>(group, action.ToString()).Action = action;
        return group;
    }

    // A pie chart with its value and delta labels and its layers (Fill, or Fill0, Fill1, ...).
    public static PieChart Chart(GameObject parent, string name, int layers)
    {
        GameObject chart = Placeholders.Child(parent, name + "Chart");
        return new PieChart
        {
            stat = Placeholders.Child<UILabel>(chart, name + "Stat"),
            delta = Placeholders.Child<UILabel>(chart, name + "Delta"),
            layer = Enumerable.Range(0, layers).Select(i => Placeholders.Child<UIFilledSprite>(chart, name + "Fill" + (layers > 1 ? i.ToString() : ""))).ToArray()
        };
    }
}

// The stand-alone paint screen (GaragePaintPanel; no button of the menus opens it): the hue
// slider and the car hook come from its fields, the colour picker is the garage's.
class GaragePaintPanels : PanelPlaceholder
{
    public override Names[] Panels => new[] { Names.GaragePaint };

    public override void Build(IBasePanel panel) => GaragePanels.ColorPicker(panel.gameObject);
}
