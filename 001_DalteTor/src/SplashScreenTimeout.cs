using UnityEngine;
using System.Collections;
using System.Diagnostics;

//Timeout before loading the next stage. This version allows several splash screens to run and also checks to see if the application is already opened.
public class SplashScreenTimeout : MonoBehaviour {

	public string nextScreen = string.Empty;
	public float timeout = 2.5f;

	void Start()
	{	
		// Quit if another process with this one's name is running
		Process currentProcess = Process.GetCurrentProcess();
		Process[] instances = Process.GetProcessesByName(currentProcess.ProcessName);
		bool isRunning = false;
		for (int i = 0; i < instances.Length; ++i)
		{
			if (instances[i].Id != currentProcess.Id)
			{
				isRunning = true;
				break;
			}
		}
		if (isRunning) { Application.Quit(); }
		
        // After the timeout the next scene loads; if nextScreen is empty, this screen stays.
        StartCoroutine(ChangeScene());
	}

    IEnumerator ChangeScene()
    {
        yield return new WaitForSeconds(timeout);
		if(!System.String.IsNullOrEmpty(nextScreen))
		{
        	Application.LoadLevel(nextScreen);
		}
    }

}
