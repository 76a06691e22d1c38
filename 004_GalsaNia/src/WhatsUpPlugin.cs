/*
 * Android helpers that reach the current Unity activity's PackageManager through JNI: one tests
 * whether a package is installed, the other launches it.
 */
using UnityEngine;

public class WhatsUpPlugin : MonoBehaviour
{
	
	public bool IsAppInstalled( string identifier ){
		
		bool installed = false;
		
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
		AndroidJavaObject packageManager = jo.Call<AndroidJavaObject>("getPackageManager");
		
		System.IntPtr method_PackageManager_getApplicationInfo = AndroidJNI.GetMethodID(packageManager.GetRawClass(), "getApplicationInfo", "(Ljava/lang/String;I)Landroid/content/pm/ApplicationInfo;");
		jvalue jArg_packageName = new jvalue(), jArg_flags = new jvalue();
		jArg_packageName.l = AndroidJNI.NewStringUTF(identifier);
		jArg_flags.i = 0x0;
		// getApplicationInfo throws NameNotFoundException for an unknown package; through raw JNI
		// that surfaces as a pending Java exception rather than a C# one, which is checked below.
		AndroidJNI.CallObjectMethod(packageManager.GetRawObject(), method_PackageManager_getApplicationInfo, new jvalue[] { jArg_packageName, jArg_flags });
		
		if( AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero ){
		    // The pending exception must be cleared before any further JNI call; clearing it turns
		    // the failure into a false result.
		    AndroidJNI.ExceptionClear();
		}
		else{
			 installed = true;
		}
		return installed;
		
	}
	
	public void LaunchApp( string identifier ){
	
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
		AndroidJavaObject packageManager = jo.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", identifier);
        jo.Call("startActivity", launchIntent);	
	}
}
