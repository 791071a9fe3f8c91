using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes through its own commands. The engine's state is static, so each test
/// starts from a fresh boot and a click on start.
/// </summary>
public abstract class Play {
    protected Play() {
        Program.Boot();
        Run("click start");
    }

    protected static string Run(params string[] commands) {
        string state = null;
        foreach (string command in commands) state = Program.Run(command);
        return state;
    }

    protected static GameObject Find(string name) => Engine.objects.OrderBy(o => !o.activeInHierarchy).FirstOrDefault(o => o.name == name);
    protected static T Get<T>(string name) => Find(name).GetComponent<T>();
    protected static int Count(string name) => Engine.objects.Count(o => o.name == name);
    protected static GameManager Game => GameManager.instance;
    protected static PlayerMovementController Hero => PlayerMovementController.instance;

    // Puts the hero by the thing a job is about, as a walk there would.
    protected static void PutHero(float x, float y = 0) => Hero.transform.position = new Vector3(x, y, 0);
}
