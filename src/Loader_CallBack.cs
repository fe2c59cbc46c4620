using UnityEngine;

public class Loader_CallBack : MonoBehaviour
{
    bool firstUpdate = true;
    // Update is called once per frame
    void Update()
    {
        // Waits for the first Update so the loading scene draws once before the target load
        // starts.
        if (firstUpdate)
        {
            Loader.LoaderCallBack();
            firstUpdate = false;
        }
    }


}
