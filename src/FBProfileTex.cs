/*
 * Loads a Facebook user's profile picture into the sibling ReplacerWebTex. ReplaceProfileTex asks
 * the Graph API for the picture URL, and the callback parses the JSON reply and hands that URL to
 * ReplacerWebTex for download.
 */
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

public class FBProfileTex : MonoBehaviour
{
    private ReplacerWebTex  webTex;

    private void Awake()
    {
        webTex = GetComponent<ReplacerWebTex>();
        // This component has no use without the replacer, so its GameObject is destroyed.
        if (webTex == null)
        {
            Debug.LogError("Can not found ReplacerWebTex");
            Destroy(gameObject);
            return;
        }
    }

    public void ReplaceProfileTex(string id)
    {
        if (!FB.IsLoggedIn)
            return;
        ProfileTexAPI(id);
    }

    private void ProfileTexAPI(string id)
    {
        if (!FB.IsLoggedIn)
            return;
        
        Dictionary<string, string> query = new Dictionary<string, string>();
        // redirect=false makes the Graph API return JSON holding data.url instead of the image
        // itself, and the callback reads that field. The picture is requested at 200 by 200.
        query.Add("redirect", "false");
        query.Add("height", "200");
        query.Add("type", "normal");
        query.Add("width", "200");
        string call = "/" + id + "/picture";
        FB.API(call, Facebook.HttpMethod.GET, this.OnFriendPictureComplete, query);
    }

    void OnFriendPictureComplete(FBResult result)
    {
        // On an error, empty text, or a reply without data.url, the current texture is left as it
        // is.
        if (result.Error != null)
            return;

        var dict = default(Dictionary<string, object>);
        if (!string.IsNullOrEmpty(result.Text))
        {
            dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
        }

        if (dict == null || !dict.ContainsKey("data"))
            return;

        var data = (Dictionary<string, object>)dict["data"];
        if (data == null || !data.ContainsKey("url"))
            return;

        string url = (string)data["url"];
        if (webTex)
        {
            webTex.web_url = url;
            webTex.ReplaceTo();
        }
    }
}
