/*
 * Preloads the game's assets by Resources path and serves them through a static lookup. The static
 * constructor creates a persistent GameObject carrying this component, so Loading can start its
 * coroutine from any scene. loadResources queues one asynchronous request per key and polls them
 * each frame, publishing a 0–1 ratio in resourcesLoadProgress. When every request is done, it
 * copies the assets into the shared dictionary, writes the icon file if needed and calls the
 * callback. resourceForKey sees these assets only after that copy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.IO;

public class GlobalResources : MonoBehaviour {

    /// <summary>
    /// Filled once at the end of loadResources and keyed by the exact Resources path. A path
    /// Resources cannot load leaves a null asset under its key, so resourceForKey returns null for
    /// it without logging the warning.
    /// </summary>
    private static Dictionary<string, UnityEngine.Object> resources = new Dictionary<string, UnityEngine.Object>();
    private static Dictionary<string, UnityEngine.Object> resourcesStatic = new Dictionary<string, UnityEngine.Object>();

    private static bool loadStatic = false;
    public static float resourcesLoadProgress = 0;
    /// <summary>
    /// Holds one request per key. Dictionary.Add throws on duplicates, so every key queued in
    /// loadResources must be distinct. A second run on the same component re-adds the same keys and
    /// throws.
    /// </summary>
    private Dictionary<string, ResourceRequest> requests = new Dictionary<string, ResourceRequest>();

    private static GameObject resourcesObj;

    /// <summary>
    /// Runs on first use of any static member, before Loading or resourceForKey can work.
    /// DontDestroyOnLoad keeps the host object, and its pending requests, alive across scene loads.
    /// </summary>
    static GlobalResources() {
        resourcesObj = new GameObject();
        DontDestroyOnLoad(resourcesObj);
        resourcesObj.AddComponent<GlobalResources>();
    }

    /// <summary>
    /// Checks the loaded assets first, then resourcesStatic. A key in neither logs a warning and
    /// yields null, so callers must handle null.
    /// </summary>
    public static UnityEngine.Object resourceForKey(string str) {
        if (resources.ContainsKey(str))
            return resources[str];
        else if (resourcesStatic.ContainsKey(str))
            return resourcesStatic[str];
        else {
            Debug.LogWarning("资源未找到: " + str);
            return null;
        }
    }

    /// <summary>
    /// Starts the coroutine by its method name with callback as its single argument. The callback
    /// runs after all requests and the icon step finish.
    /// </summary>
    public static void Loading(Action callback) {
        resourcesObj.GetComponent<GlobalResources>().StartCoroutine("loadResources", callback);
    }

    void Start() {
    }

    public IEnumerator loadResources(Action callback) {

        Debug.Log("开始读取资源" + Time.time);

        // For each style a it queues fixed keys plus numbered ones. For style 0 that is ground_0,
        // diamond_0, …, piece_0_1 to piece_0_6, map_0_0 to map_0_12, and one chest and one
        // landform key per quality from Common up to All.
        for (int a = 0; a < (int)GlobalConfig.StyleType.All; a++) {
            addRequestForKey("Prefabs/ground_" + a);
            addRequestForKey("Prefabs/diamond_" + a);
            addRequestForKey("Prefabs/diamondBoss_" + a);
            addRequestForKey("Prefabs/pieceBt_" + a);
            addRequestForKey("Prefabs/pieceDiamond_" + a);
            for (int b = 1; b <= 6; b++) {
                addRequestForKey("Prefabs/piece_" + a + "_" + b);
            }
            addRequestForKey("Prefabs/pPiece" + a);
            addRequestForKey("Prefabs/pBoss" + a);
            for (int b = 0; b <= 12; b++) {
                addRequestForKey("Prefabs/map_" + a + "_" + b);
            }
            for (int b = (int)GlobalConfig.QualityType.Common; b < (int)GlobalConfig.QualityType.All; b++) {
                addRequestForKey("Prefabs/chest_" + b + "_" + a);
                addRequestForKey("Prefabs/landform_" + a + "_" + b);
            }
        }

        for (int a = 0; a <= 12; a++) {
            addRequestForKey("Prefabs/fog_" + a);
        }

        for (int a = 0; a < 3; a++) {
            addRequestForKey("Prefabs/mine_" + a);
        }
        for (int a = 1; a < 3; a++) {
            for (int b = 1; b <= 4; b++) {
                addRequestForKey("Prefabs/mine_" + a + "_" + b);
            }
        }

        for (int a = 0; a < (int)GlobalConfig.ItemBuffType.All; a++) {
            addRequestForKey("Prefabs/buff_" + a);
        }

        for (int a = 0; a < (int)GlobalConfig.BuffType.All; a++) {
            addRequestForKey("Prefabs/buffIcon_" + a);
        }

        for (int a = 0; a < (int)GlobalAudio.SoundType.SoundType_All; a++) {
            addRequestForKey("Audio/sound" + a);
        }

        for (int a = 0; a < (int)GlobalConfig.MinerType.All; a++) {
            addRequestForKey("Prefabs/miner_" + a);
        }

        for (int a = 0; a < (int)GlobalConfig.QualityType.All; a++) {
            addRequestForKey("Prefabs/chest_" + a);
            addRequestForKey("Prefabs/chestUI_" + a);
        }
        for (int a = 0; a < 3; a++) {
            addRequestForKey("Prefabs/bt_" + a);
        }

        for (int a = 0; a < (int)GlobalConfig.MinerType.All; a++) {
            addRequestForKey("Prefabs/head_" + a);
        }
        addRequestForKey("Prefabs/item_");
        for (int a = 0; a < (int)GlobalConfig.ItemType.All; a++) {
            addRequestForKey("Prefabs/item_" + a);
        }

        for (int a = 0; a < (int)GlobalConfig.WeaponType.All; a++) {
            addRequestForKey("Prefabs/core_" + a);
        }
        // These keys share the core_ prefix with the weapon loop above. The two numeric ranges
        // must not overlap, or Add throws on the repeated key.
        for (int a = (int)GlobalConfig.TrinketType.CoreDiary; a < (int)GlobalConfig.TrinketType.All; a++) {
            addRequestForKey("Prefabs/core_" + a);
        }

        addRequestForKey("Prefabs/event_statue");
        addRequestForKey("Prefabs/event_genie");
        addRequestForKey("Prefabs/head_1000");
        addRequestForKey("Audio/BGM0");

        // map
        addRequestForKey("Prefabs/RoomQuad");
        addRequestForKey("Prefabs/stair");
        addRequestForKey("Prefabs/bomb");
        addRequestForKey("Prefabs/light");
        addRequestForKey("Material/Gray");
        addRequestForKey("Prefabs/diamond");
        addRequestForKey("Prefabs/crack_0");
        addRequestForKey("Prefabs/crack_1");
        addRequestForKey("Prefabs/goldText");
        addRequestForKey("Prefabs/gold");
        addRequestForKey("Prefabs/goldImage");

        // mine
        addRequestForKey("Prefabs/pDirt");
        addRequestForKey("Prefabs/pStone");
        addRequestForKey("Prefabs/pFreeze");
        addRequestForKey("Prefabs/pLava");
        addRequestForKey("Prefabs/pMine");

        // mine lost
        addRequestForKey("Prefabs/MineLost_Diamond0");
        addRequestForKey("Prefabs/MineLost_Diamond10");
        addRequestForKey("Prefabs/MineLost_Diamond2");

        addRequestForKey("Prefabs/MineLost_Core1");
        addRequestForKey("Prefabs/MineLost_Core8");
        addRequestForKey("Prefabs/MineLost_Core50");

        addRequestForKey("Prefabs/MineLost_Gold100");
        addRequestForKey("Prefabs/MineLost_Gold1000");
        addRequestForKey("Prefabs/MineLost_Gold10000");

        addRequestForKey("Prefabs/icon_team");

        addRequestForKey("Prefabs/InfoUI");

        bool allDone = true;
        // Each pass counts finished requests; for example, 150 of 300 done gives
        // resourcesLoadProgress 0.5. requests.Count is not zero here because every call above adds
        // a non-empty key. Each unfinished pass waits one frame before polling again.
        do {
            int doneCount = 0;
            allDone = true;
            foreach (var keyValue in requests) {
                if (keyValue.Value.isDone == false) {
                    allDone = false;
                } else {
                    doneCount += 1;
                }

            }
            resourcesLoadProgress = (float)doneCount / requests.Count;
            if (allDone == false) {
                yield return 0;
            }
        } while (allDone == false);

        foreach (var keyValue in requests) {
            resources.Add(keyValue.Key, keyValue.Value.asset);
        }

        // 写入icon资源
        if (!File.Exists(Application.persistentDataPath + "/icon")) {
            // Runs only when the file is missing, so the icon is encoded once. Later launches
            // reuse the file that GlobalShare.Share sends as its picture.
            ResourceRequest resQ = Resources.LoadAsync<Texture2D>("icon180");
            while (resQ.isDone == false) {
                yield return 0;
            }

            Texture2D image = resQ.asset as Texture2D;
            // The bytes are JPEG-encoded. The file is saved with no extension.
            byte[] jpgData = image.EncodeToJPG();
            File.WriteAllBytes(Application.persistentDataPath + "/icon", jpgData);
        }

        Debug.Log("所有资源读取完毕" + Time.time);
        // Invoked without a null check, so Loading needs a non-null callback.
        callback();
    }

    /// <summary>
    /// Queues one key per character of subNames; for example, fontName "num" with subNames "01"
    /// requests num0 and num1.
    /// </summary>
    private void addRequestForFont(string fontName, string subNames) {
        for (int a = 0; a < subNames.Length; a++) {
            string name = fontName + subNames.Substring(a, 1);
            addRequestForKey(name);
        }
    }

    private void addRequestForKey(string key) {
        if (key != null && key != string.Empty) {
            requests.Add(key, Resources.LoadAsync(key));
        }
    }
}
