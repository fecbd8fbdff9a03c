/*
 * Holds startup until the Android main expansion file is present. On Android, Awake starts the
 * download through GooglePlayDownloader when no main OBB path is found. Update checks each frame
 * for the main OBB path and loads the "GameRoot" scene once it appears.
 */
using UnityEngine;

public class ObbLoader: MonoBehaviour {

    private bool gameStarted;

        private bool OBBFound = true;

        void Awake()
        {
                if (GooglePlayDownloader.RunningOnAndroid())
                {
                        string expPath = GooglePlayDownloader.GetExpansionFilePath();
                        string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

                        if (mainPath == null)
                        {
                                GooglePlayDownloader.FetchOBB();
                                OBBFound = false;                               
                        }
                }
        }

        void Update()
        {
                string expPath = GooglePlayDownloader.GetExpansionFilePath();
                string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

                // gameStarted ensures the scene load is requested only once, even though Update
                // keeps checking the path every frame.
                if (!gameStarted && mainPath != null)
                {
                        Application.LoadLevel("GameRoot");
                        gameStarted = true;
                }
        }


        void OnGUI()
        {
                if (GooglePlayDownloader.RunningOnAndroid())
                {
                        string expPath = GooglePlayDownloader.GetExpansionFilePath();
                        if (expPath == null)
                        {
                        }
                        else
                        {
                                string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
                        }
                }
        }
}
