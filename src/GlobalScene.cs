/*
 * Drives a loading screen. ChangeScene remembers the target scene and opens the scene named load.
 * There, Update blends resource and scene progress into a percentage bar, and AsyncLoadLevel holds
 * the target scene back until the bar shows 100.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GlobalScene : MonoBehaviour {

    public GameObject textLabel;
    public GameObject progressImage;

    private static string nextSceneName = "";

    private GlobalResources resources;

    private int displayProgress = 0;
    private int toProgress = 0;

    private float sceneLoadProgress = 0;

    private static float loadResourceScale = 0.9f; // 资源加载比重
    private static float loadSceneScale = 0.1f; // 场景加载比重

    public static void ChangeScene(string sceneName) {
        nextSceneName = sceneName;
        Application.LoadLevel("load");
    }

    public static void ChangeSceneNext() {
        UnityEngine.SceneManagement.SceneManager.LoadScene(nextSceneName);
    }
    public static void ChangeSceneNext(string sceneName) {
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
    }

    void Start() {
    }

    // Update is called once per frame
    void Update() {
        if (toProgress != 100) {
            // Resources weigh 90% and the scene 10%; for example, resources 0.5 and scene 0 give
            // floor(45) = 45. Once toProgress reaches 100 it stops updating.
            toProgress = Mathf.FloorToInt(100 * (GlobalResources.resourcesLoadProgress * loadResourceScale + sceneLoadProgress * loadSceneScale));
        }
        if (displayProgress < toProgress) {
            displayProgress = toProgress;
        }

        textLabel.GetComponent<Text>().text = displayProgress + "%";
        progressImage.GetComponent<RectTransform>().localScale = new Vector3(displayProgress / 100f, 1, 1);
    }

    IEnumerator AsyncLoadLevel() {
        AsyncOperation op = Application.LoadLevelAsync(nextSceneName);
        // With activation off, Unity stops progress at 0.9, so the value is rescaled to 0–1. The
        // scene activates only after displayProgress reaches 100.
        op.allowSceneActivation = false;
        while (op.progress < 0.9f) {
            sceneLoadProgress = (op.progress / 0.9f);
            yield return null;
        }
        sceneLoadProgress = 1;
        while (displayProgress < 100) {
            yield return null;
        }
        op.allowSceneActivation = true;
    }
}
