/*
 * Callback signature passing a sender, a root GameObject and a scene name.
 */
using UnityEngine;

public delegate void SceneHandler(object sender, GameObject sceneRootObject, string loadedSceneName);
