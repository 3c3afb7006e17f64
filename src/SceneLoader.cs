/*
 * Loads a scene by build index after a fixed 2-second delay. It loads asynchronously, yielding one
 * frame at a time until loading finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public void SwitchToScene(int sceneId)
    {
        StartCoroutine(LoadNewScene(sceneId));
    }
    IEnumerator LoadNewScene(int sceneId)
    {
        yield return new WaitForSeconds(2);

        AsyncOperation async = SceneManager.LoadSceneAsync(sceneId);

        while (!async.isDone)
        {
            yield return null;
        }
    }
}
