/*
 * Replaces the UITexture on this object with an image downloaded from web_url each time the object
 * is enabled. A static counter shared by all instances holds downloads back while more than 16 are
 * locked. Each instance adds itself to the counter once and removes itself when its download ends
 * or the object is disabled. web_url is cleared after any finished attempt, so enabling the object
 * again does nothing until web_url is set again.
 */
using UnityEngine;
using System.Collections;

using JPacket;
using JClass;

public class ReplacerWebTex : MonoBehaviour {
	private UITexture owner;

	private bool lock_www = false;


	private static int cnt_lock_www = 0;

	[HideInInspector]
	public string web_url = string.Empty;

	public void Awake() {
		owner = GetComponent<UITexture>();
		if ( owner == null ) {
			Debug.LogError( "Can not found ui tex" );
			Destroy( gameObject );
			return;
		}
	}

	private void Lock_www() {
		if( lock_www ) {
			return;
		}
		lock_www = true;

		cnt_lock_www ++;
	}

	private void Unlock_www() {
		if( !( lock_www ) ) {
			return;
		}
		lock_www = false;

		cnt_lock_www --;
	}

	void OnEnable() {
		ReplaceTo();
	}

	void OnDisable() {
		Unlock_www();
	}

	public void ReplaceTo() {
		// 경로가 없다. 실패
		if ( web_url.Length == 0 ) {
			return;
		}

		Lock_www();

		StartCoroutine( download_texture() );
	}

	// 텍스쳐 다운로드
	IEnumerator download_texture() {
		// 다운로드 브라우져 제한수를 초과
		while ( cnt_lock_www > 16 ) {
			yield return null;
		}

		WWW wwwImg = new WWW( web_url );

		yield return wwwImg;

		Unlock_www();	

		// 다운로드 실패
		if( !( string.IsNullOrEmpty( wwwImg.error ) ) ) {
			web_url = string.Empty;
			yield break;	
		}

		Texture2D tex = wwwImg.texture;

		// 텍스쳐 파일이 아닌경우
		if ( tex == null ) {
			web_url = string.Empty;
			yield break;	
		}

		web_url = string.Empty;

		tex.Resize( 128, 128 );

		// 텍스쳐 대체
		if( owner ) {
			owner.mainTexture = tex;
		}
	}
}
