/*
 * Awake wires the menu buttons: play goes through Loader to the MapGeneration scene, and quit
 * calls Application.Quit.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
public class Main_Menu_UI : MonoBehaviour
{
    [SerializeField] Button playButton;
    [SerializeField] Button quitButton;
    private void Awake()
    {
        playButton.onClick.AddListener(() => { Loader.Load(Loader.Scene.MapGeneration); });
        quitButton.onClick.AddListener(() => { Application.Quit(); });
    }
}
