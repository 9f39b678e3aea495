// Stand-in for the Loom helper (run work on the main thread): src/Init.cs only calls Initialize, which
// makes the kept host object once, as the helper does.
using UnityEngine;

public class Loom : MonoBehaviour
{
    static Loom current;

    public static void Initialize()
    {
        if (current != null) return;
        var g = new GameObject("Loom");
        DontDestroyOnLoad(g);
        current = g.AddComponent<Loom>();
    }
}
