/*
 * Loads scenes in two steps: Load stores the requested scene and opens LoadingScene, and
 * LoaderCallBack later loads the stored scene by its enum name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Loader
{
    public enum Scene { MainMenu, LoadingScene, Sewer, MapGeneration }
    public static int targetSceneIndex;
    static Scene targetScene;
    public static void Load(Scene targetScene) 
    {
        Loader.targetScene = targetScene;
        SceneManager.LoadScene(Scene.LoadingScene.ToString());
    }

    public static void LoaderCallBack() 
    {
        SceneManager.LoadScene(targetScene.ToString());
    }


}
