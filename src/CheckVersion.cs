/*
 * Checks the running app against a version file on the server and decides whether the app must
 * restart. It downloads the file and reads AppVer. When AppVer equals the app version, it also
 * reads PackVolume and an optional ServerOff entry. A version mismatch, a pack volume that differs
 * from the stored LastPackVol, or a server-off flag triggers AppRestart; otherwise the Define
 * entry replaces Info.defines. The object destroys itself on every path, including early exits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckVersion : MonoBehaviour
{
    IEnumerator Start()
    {
        if (Info.overVersion) {
            Object.Destroy(gameObject);
            yield break;
        }

        Debug.Log("Check new version...");
        // The random nocache query gives each request a distinct URL so that a cached copy is not
        // reused.
        string strWWW = BundleHelper.GetCorePath() + "FeiraSky.txt?nocache=" + Random.Range(0, 9999).ToString();
        WWW www = new WWW(strWWW);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Can not download '" + strWWW + "'");
            Object.Destroy(gameObject);
            yield break;
        }

        string strAll = www.text;
        string keyVer = "AppVer";
        string strOut;
        if (!UtilSys.JUtil.Load_Keyword(ref strAll, out strOut, keyVer + "<", ">", speedUp: false)) 
        {
            Debug.LogError("Can not read version");
            Object.Destroy(gameObject);
            yield break;
        }
        int ver = int.Parse(strOut);
        int verNowApp = Info.APPLICATION_VERSION;

        int volumeLast = PlayerPrefs.GetInt("LastPackVol", -1);
        // Defaults to the stored volume, so when the versions differ only the version mismatch
        // causes a restart; a missing LastPackVol reads as -1 and differs from any non-negative
        // PackVolume.
        int volumePack = volumeLast;

        bool server_off = false;

        if (ver == verNowApp)
        {
            string keyVolume = "PackVolume";
            if(!UtilSys.JUtil.Load_Keyword(ref strAll, out strOut, keyVolume+"<", ">", speedUp: false))
            {
                Debug.LogError("Can not read volume");
                Object.Destroy(gameObject);
                yield break;
            }
            volumePack = int.Parse(strOut);

            if(UtilSys.JUtil.Load_Keyword(ref strAll, out strOut, "ServerOff<", ">")) 
            {
                // Any non-empty ServerOff value counts, unless Info.admin_pass is set.
                server_off = (strOut.Length > 0 && !Info.admin_pass);
            }
        }

        Debug.Log("Check Version(now:" + verNowApp.ToString() +", server:"+ ver.ToString()+")");
        if (ver != verNowApp || volumeLast != volumePack || server_off)
        {
            if (WeldatoLoginSystem.Obj != null)
            {
                WeldatoLoginSystem.Obj.AppRestart();
            }
        }
        else
        {
            if(UtilSys.JUtil.Load_Keyword(ref strAll, out strOut, "Define<", ">"))
            {
                Info.defines.Clear();
                char[] spliter = {'/'};
                // Define values are slash-separated, so A/B becomes two entries.
                string[] words = strOut.Split(spliter);
                Info.defines.AddRange(words);
            }
        }

        Object.Destroy(gameObject);
    }
}
