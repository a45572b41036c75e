/*
 * Static helpers for Android feedback and mail reports. Toasts and message dialogs are passed to
 * AndroidToast and AndroidMessage, and handleException reports only the first exception it sees.
 * SendEmail(int) opens the device's mail app through a mailto link whose escaped subject and body
 * carry game and device details.
 */
using System;
using UnityEngine;

public class FeatureManager : MonoBehaviour {
  
    /// <summary>
    /// Cleared by the first handleException call, so later calls show nothing until some code sets
    /// it back to true.
    /// </summary>
    public static bool exceptionFlag = true;

	public static void showToast(string message)
	{
		AndroidToast.ShowToastNotification(message);	
	}

    public static void showMessage(string title, string message)
    {
        AndroidMessage.Create(title, message);
    }

    public static void handleException(string s)
    {
        if (exceptionFlag)
        {
            exceptionFlag = false;
            AndroidToast.ShowToastNotification("An exception has been encountered. Please help us resolve it by sending the mail.",5);
            SendEmail(s);
        }
    }

    //Email Report part
    public static void SendEmail(int mailType)
    {
        // mailType 1 fills the suggestion template and mailType 2 fills the issue report with
        // hardware details. Any other value opens a mail with an empty subject and body.
        string email = "support@trainsim.example";
        string subject = string.Empty;
        string body = string.Empty;
        if (mailType == 1)
        {
            subject = MyEscapeURL("Suggestions for Indian Train Simulator");
            body = MyEscapeURL("Game Version: " + AdScript.version + "\n" + "Device Model: " + SystemInfo.deviceModel
                                + "\n" + "Device OS: " + SystemInfo.operatingSystem + "\n\n\n\n\n\n");

        }
        if (mailType == 2)
        {
            subject = MyEscapeURL("Reporting Issue in Indian Train Simulator");
            body = MyEscapeURL("Game Version: " + AdScript.version + "\n" + "Device Model: " + SystemInfo.deviceModel
                                + "\n" + "Device OS: " + SystemInfo.operatingSystem + "\n" + "Graphics Device Name: " + SystemInfo.graphicsDeviceName
                                + "\n" + "Graphics Memory Size: " + SystemInfo.graphicsMemorySize + "\n" + "System Memory Size: " + SystemInfo.systemMemorySize
                                + "\n" + "Processor Type: " + SystemInfo.processorType + "\n\n\n\n\n\n");


        }
        // The link goes to whichever app handles mailto. Subject and body are already escaped, so
        // newlines and ampersands arrive as text instead of breaking the link.
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);




    }

    public static void SendEmail(string s)
    {
    }

    public static string MyEscapeURL(string url)
    {
        string s =WWW.EscapeURL(url);
		s = s.Replace("+","%20");
        return s;

    }
}
