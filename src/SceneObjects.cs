using UnityEngine;

/// <summary>
/// Particle prefabs the race instantiates: tyre smoke on a spinning driven wheel (GameCar) and the
/// nitro flame (GamePanel). Each is a placeholder template, a GameObject with a ParticleSystem,
/// made on first use and kept out of play under an inactive holder that survives scene loads;
/// its copies are active.
/// </summary>
public static class SceneObjects
{
    private static GameObject s_Holder;
    private static GameObject s_TireSmoke;
    private static GameObject s_Nitro;

    public static GameObject Particle_CarTireSmoke
    {
        get { return Template(ref s_TireSmoke, "Particle_CarTireSmoke"); }
    }

    public static GameObject Particle_CarNitro
    {
        get { return Template(ref s_Nitro, "Particle_CarNitro"); }
    }

    private static GameObject Template(ref GameObject template, string name)
    {
        if (template == null)
        {
            if (s_Holder == null)
            {
                s_Holder = new GameObject("SceneObjects");
                s_Holder.active = false;
                Object.DontDestroyOnLoad(s_Holder);
            }
            template = new GameObject(name);
            template.AddComponent<ParticleSystem>();
            template.transform.parent = s_Holder.transform;
        }
        return template;
    }
}
