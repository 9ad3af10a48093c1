// The asset bundles' contents, as the Unity player would have them from the game's bundles: the
// shipped Data/Bundles files are blank placeholders holding their bundle's name, and the host builds
// the prefab each name stands for. A car bundle (named after the car's Sprite) holds a
// CarBigController with the player and opponent halves the car code looks up; a country bundle
// (Constants.RACE_COUNTRY_PREFAB_NAME) holds a GameBackground with its front, back and road tiles.
using System;
using System.IO;
using UnityEngine;

static class Bundles
{
    public static void Register()
    {
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Data", "Bundles"), "*.bytes"))
        {
            string name = Path.GetFileNameWithoutExtension(file);
            EngineHost.RegisterBundle(name, Array.IndexOf(Constants.RACE_COUNTRY_PREFAB_NAME, name) > 0 ? () => Background(name) : () => Car(name));
        }
    }

    static GameObject Car(string sprite)
    {
        GameObject root = new GameObject(sprite);
        CarBigController car = root.AddComponent<CarBigController>();
        car.PlayerCar = Placeholders.Child(root, "PlayerCar");
        car.AICar = Placeholders.Child(root, "AICar");
        Half(car.PlayerCar, "Player", out car.PlayerCarFrame, out car.PlayerLeftWheel, out car.PlayerRightWheel, out car.PlayerLeftWheel3D, out car.PlayerRightWheel3D, out car.PlayerCarShadow, out car.PlayerCarReflection);
        Half(car.AICar, "AI", out car.AICarFrame, out car.AICarLeftWheel, out car.AICarRightWheel, out car.AILeftWheel3D, out car.AIRightWheel3D, out car.AICarShadow, out car.AICarReflection);
        car.ReflectionGarage = Placeholders.Child<UISprite>(root, "ReflectionGarage");
        return root;
    }

    // One half of the car model: frame (its x scale is the car's length in panel pixels), the 2D
    // wheels (left is the rear), the 3D wheel anchors with their "pfx" smoke anchors, shadow, reflection.
    static void Half(GameObject half, string prefix, out UISprite frame, out UISprite left, out UISprite right, out GameObject left3D, out GameObject right3D, out UISprite shadow, out UISprite reflection)
    {
        string car = prefix == "AI" ? "AICar" : "Player";
        frame = Placeholders.Child<UISprite>(half, prefix + "CarFrame");
        frame.transform.localScale = new Vector3(520f, 200f, 1f);
        left = Placeholders.Child<UISprite>(half, car + "LeftWheel");
        right = Placeholders.Child<UISprite>(half, car + "RightWheel");
        left3D = Placeholders.Child(half, prefix + "LeftWheel3D");
        right3D = Placeholders.Child(half, prefix + "RightWheel3D");
        Placeholders.Child(left3D, "pfx");
        Placeholders.Child(right3D, "pfx");
        shadow = Placeholders.Child<UISprite>(half, prefix + "CarShadow");
        reflection = Placeholders.Child<UISprite>(half, prefix + "CarReflection");
    }

    static GameObject Background(string name)
    {
        GameObject root = new GameObject(name);
        GameBackground background = root.AddComponent<GameBackground>();
        background.m_pFrontImage = Placeholders.Child<UITiledSprite>(root, "m_pFrontImage");
        background.m_pBackImage = Placeholders.Child<UITiledSprite>(root, "m_pBackImage");
        background.m_pRoads = new[] { Placeholders.Child<UITiledSprite>(root, "Road0"), Placeholders.Child<UITiledSprite>(root, "Road1") };
        return root;
    }
}
