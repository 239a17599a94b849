/*
 * Static helpers that save a RenderTexture, whole or a region, as a PNG, and that load a local
 * image file as a texture. Both savers make the texture the active render target so ReadPixels
 * copies from it, then restore the previous target and free the temporary Texture2D.
 */
using UnityEngine;
using System.IO;
using System.Collections;

public class PerformKit {
	/// <summary>
	/// 保存RenderTexture 到本地
	/// </summary>
	/// <param name="rt">Rt.</param>
	/// <param name="name">Name.</param>
	public static bool SaveRenderTextureToPNG(RenderTexture rt,string name)
	{
		RenderTexture prev = RenderTexture.active;
		RenderTexture.active = rt;
		Texture2D png = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
		png.ReadPixels(new Rect(0, 0, rt.width, rt.height),0,0);
		byte[] bytes = png.EncodeToPNG ();
		if(bytes !=null && bytes.Length>0)
		{
			if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
			{
				// In the editor the file goes beside the Assets folder: dataPath minus its last 6
				// characters, so "/proj/Assets" gives "/proj/" + name + ".png". Players write to
				// persistentDataPath. The method returns true whether or not any bytes were
				// written.
				string path = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "" + name + ".png";
				File.WriteAllBytes(path, bytes);
			} else {
				string path = Application.persistentDataPath + "/" + name + ".png";
				File.WriteAllBytes(path, bytes);
			}
		}

		Object.DestroyImmediate (png);
		png = null;
		RenderTexture.active = prev;
		return true;
	}

	//重载了一个保存图片到本地方法，区域截屏
	public static bool SaveRenderTextureToPNG(RenderTexture rt, string name, Vector2 pos, Vector2 size)
	{
		RenderTexture prev = RenderTexture.active;
		RenderTexture.active = rt;
		Texture2D png = new Texture2D((int)size.x, (int)size.y, TextureFormat.ARGB32, false);
		// pos and size select the region in render-target pixels; this overload always writes to
		// persistentDataPath.
		png.ReadPixels(new Rect(pos.x, pos.y, size.x, size.y), 0, 0);

		png.wrapMode = TextureWrapMode.Clamp;
		png.filterMode = FilterMode.Bilinear;
		png.Apply ();
		byte[] bytes = png.EncodeToPNG();
		if(bytes != null && bytes.Length>0)
		{
			string path = Application.persistentDataPath + "/" + name + ".png";
			File.WriteAllBytes(path, bytes);
			Debug.Log("save image : " + path);
		}

		Object.DestroyImmediate (png);
		png = null;
		RenderTexture.active = prev;
		return true;
	}

	//加载本地的某个图片出来
	public static IEnumerator LoadLocalImage (string path,System.Action<Texture2D> callBack=null) {
		WWW www = new WWW("file://"+path);
		yield return www;

		if(www.isDone)
		{
			if (www.error == null || www.error.Length == 0)
			{
				//显示本地的图
				Texture2D tex = www.textureNonReadable;
				tex.wrapMode =TextureWrapMode.Clamp;
				tex.name = path;
				if(callBack!=null){
					callBack(tex);
				}
			}
			else
			{
				Debug.Log(www.error);
				if(callBack!=null){
					callBack(null);
				}
			}
		}	
		www.Dispose();
	}
}
