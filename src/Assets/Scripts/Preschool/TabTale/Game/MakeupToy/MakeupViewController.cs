/*
 * Manages the makeup face view. Init restores the hair from the recorded style and color, and
 * swaps in a makeup object carried over from an earlier visit. It then rebinds every scribble tool
 * to the painters under that makeup object and loads the default and recorded textures. The Change
 * handlers turn a button's name suffix into an asset path and hand the loaded texture to a tool or
 * sprite, with ModelController.recordId as the shared store of chosen ids. Leaving for the map
 * saves a face snapshot and keeps the makeup object alive through the static notdestroyMakeup,
 * which the next Init consumes.
 */
using UnityEngine;
using System.IO;
using System;
using DG.Tweening;

public class MakeupViewController : BaseView
{
    public Transform model;
    public Transform makeup;
    public Transform hairStyleContainer;
    /// <summary>
    /// Holds the painted makeup object between scenes; ChangeToMapScene sets it and Init clears it
    /// after reuse.
    /// </summary>
    public static Transform notdestroyMakeup;
    public SpriteRenderer eyes;

    [Header("眉毛")]
    public ScribbleTool eyebrowTool;
    public ScribbleTool eyebrowCleanser;

    [Header("眼线")]
    public ScribbleTool eyelinerTool;//刷
    public ScribbleTool eyelinerCleanser;//橡皮擦

    [Header("眼影")]
    public ScribbleTool eyeshadowTool;//刷
    public ScribbleTool eyeshadowCleanser;//橡皮擦

    [Header("睫毛")]
    public ScribbleTool eyelashTool;//刷
    public ScribbleTool eyelashCleanser;//橡皮擦

    [Header("腮红")]
    public ScribbleTool blushTool;//刷
    public ScribbleTool blushCleanser;//橡皮擦

    [Header("单色口红")]
    public ScribbleTool singleLipstickTool;//刷
    public ScribbleTool singleLipstickCleanser;//橡皮擦

    [Header("多色口红")]
    public ScribbleTool multiLipstickTool;//刷
    public ScribbleTool multiLipstickCleanser;//橡皮擦

    /// <summary>
    /// Object that SaveImage renders; SaveImageToLocal points it at makeup.
    /// </summary>
    private Transform saveImageContainer;

    public void Init()
    {
        ShowPreloadHair();
        // A carried-over makeup object replaces the scene's own one, so painted strokes survive
        // the trip to the map. It is reset to the model's origin at unit scale, and the static is
        // cleared so it is reused only once.
        if (notdestroyMakeup != null)
        {
            DestroyImmediate(makeup.gameObject);
            makeup = notdestroyMakeup;
            makeup.parent = model;
            makeup.transform.localScale = Vector3.one;
            makeup.transform.localPosition = Vector3.zero;
            makeup.gameObject.SetActive(true);
            notdestroyMakeup = null;
        }
        // This has to run after the swap above, because painters are looked up under the current
        // makeup object. Each feature's cleanser and brush share the same painters, and both
        // lipstick kinds share Lipstick.
        ResetToolPainter(eyebrowCleanser, "Eyebrow");
        ResetToolPainter(eyebrowTool, "Eyebrow");
        ResetToolPainter(eyelinerCleanser, "Eyeliner");
        ResetToolPainter(eyelinerTool, "Eyeliner");
        ResetToolPainter(eyeshadowCleanser, "Eyeshadow");
        ResetToolPainter(eyeshadowTool, "Eyeshadow");
        ResetToolPainter(eyelashCleanser, "Eyelash");
        ResetToolPainter(eyelashTool, "Eyelash");
        ResetToolPainter(blushCleanser, "Blush");
        ResetToolPainter(blushTool, "Blush");
        ResetToolPainter(singleLipstickCleanser, "Lipstick");
        ResetToolPainter(singleLipstickTool, "Lipstick");
        ResetToolPainter(multiLipstickCleanser, "Lipstick");
        ResetToolPainter(multiLipstickTool, "Lipstick");

        // Default brush textures for three tools; each is applied whenever its load finishes,
        // which can be after Init returns.
        StartCoroutine(LoadTexture("makeup/eyeshadow/1.png", (Texture2D tx) =>
        {
            eyeshadowTool.SetReplaceTexture(tx);
        }));
        StartCoroutine(LoadTexture("makeup/eyelash/1.png", (Texture2D tx) =>
        {
            eyelashTool.SetReplaceTexture(tx);
        }));
        StartCoroutine(LoadTexture("makeup/blush/1.png", (Texture2D tx) =>
        {
            blushTool.SetReplaceTexture(tx);
        }));
        // A missing eyes id defaults to 1 and is written back, so the read below finds it.
        if (!ModelController.recordId.ContainsKey("eyes"))
        {
            ModelController.recordId["eyes"] = 1;
        }
        string filePath = string.Format("makeup/eyes/{0}.png", ModelController.recordId["eyes"]);
        StartCoroutine(LoadSpriteAndReplace(filePath, eyes));
    }

    void ResetToolPainter(ScribbleTool tool, string name)
    {
        // Slot 0 gets the MainPainter and slot 1 the TempPainter under the feature's child, e.g.
        // Eyebrow/MainPainter.
        tool._arrayPainter[0] = makeup.Find(name + "/MainPainter").GetComponent<RenderTexturePainter>();
        tool._arrayPainter[1] = makeup.Find(name + "/TempPainter").GetComponent<RenderTexturePainter>();
    }

    void SetToolUseComplete(RectTransform tool)
    {
        var okObj = tool.Find("OK") as RectTransform;
        if (okObj)
        {
            // The OK mark counts as hidden while its x scale is under 0.5, so the check-mark sound
            // and particles fire only when it first appears.
            if (okObj.localScale.x < 0.5f)
            {
                okObj.DOScale(1, 0.2f);
                AudioManager.Instance.PlaySoundEffect("Effect/checkmark");
                GamePageManager.gamePageInstance.PlaySuccessSmallParticle(tool.position);
            }
        }
    }

    void ChangeHairColor(int hairStyleIdx, int hairColorIdx)
    {
        // Style ids are 1-based, so style 2 uses child index 1.
        var hairStyleObj = hairStyleContainer.GetChild(hairStyleIdx - 1);
        if (hairStyleObj == null)
        {
            return;
        }
        hairStyleObj.gameObject.SetActive(true);
        // Styles 3 and 5 are split into an h and a q sprite with separate paths; other styles use
        // one sprite, e.g. style 2 with color 4 loads HairPage/hair2/hair2_4.png.
        if (hairStyleIdx == 3 || hairStyleIdx == 5)
        {
            string hand = string.Format("HairPage/hair{0}_h/hair{0}_h{1}.png", hairStyleIdx, hairColorIdx);
            StartCoroutine(LoadSpriteAndReplace(hand, hairStyleObj.Find("h").GetComponent<SpriteRenderer>()));
            string face = string.Format("HairPage/hair{0}_q/hair{0}_q{1}.png", hairStyleIdx, hairColorIdx);
            StartCoroutine(LoadSpriteAndReplace(face, hairStyleObj.Find("q").GetComponent<SpriteRenderer>()));
        }
        else
        {
            string filePath = string.Format("HairPage/hair{0}/hair{0}_{1}.png", hairStyleIdx, hairColorIdx);
            StartCoroutine(LoadSpriteAndReplace(filePath, hairStyleObj.GetComponent<SpriteRenderer>(), (Texture2D tx) =>
            {
            }));
        }
    }

    /// <summary>
    /// Writes the recorded hair paths into the page manager's preload list, defaulting missing ids
    /// to 1. Split styles fill slots 0 and 1, and other styles fill only slot 0.
    /// </summary>
    public void PreloadHair()
    {
        if (!ModelController.recordId.ContainsKey("haircolor"))
        {
            ModelController.recordId["haircolor"] = 1;
        }
        if (!ModelController.recordId.ContainsKey("hairstyle"))
        {
            ModelController.recordId["hairstyle"] = 1;
        }
        int recordHairStyle = ModelController.recordId["hairstyle"];
        int recordHairColor = ModelController.recordId["haircolor"];

        if (recordHairStyle == 3 || recordHairStyle == 5)
        {
            string handPath = string.Format("HairPage/hair{0}_h/hair{0}_h{1}.png", recordHairStyle, recordHairColor);
            MakeupPageManager.Instance.preLoadTextures[0].path = handPath;

            string facePath = string.Format("HairPage/hair{0}_q/hair{0}_q{1}.png", recordHairStyle, recordHairColor);
            MakeupPageManager.Instance.preLoadTextures[1].path = facePath;
        }
        else
        {
            string filePath = string.Format("HairPage/hair{0}/hair{0}_{1}.png", recordHairStyle, recordHairColor);
            MakeupPageManager.Instance.preLoadTextures[0].path = filePath;
        }
    }

    /// <summary>
    /// Uses sprites already in BasePageManager.loadedSprite when the needed paths are cached, and
    /// otherwise falls back to ChangeHairColor, which loads them asynchronously.
    /// </summary>
    void ShowPreloadHair()
    {
        if (!ModelController.recordId.ContainsKey("haircolor"))
        {
            ModelController.recordId["haircolor"] = 1;
        }
        if (!ModelController.recordId.ContainsKey("hairstyle"))
        {
            ModelController.recordId["hairstyle"] = 1;
        }
        int recordHairStyle = ModelController.recordId["hairstyle"];
        int recordHairColor = ModelController.recordId["haircolor"];
        var hairStyleObj = hairStyleContainer.GetChild(recordHairStyle - 1);
        if (hairStyleObj == null)
        {
            return;
        }
        hairStyleObj.gameObject.SetActive(true);
        if (recordHairStyle == 3 || recordHairStyle == 5)
        {
            string hand = string.Format("HairPage/hair{0}_h/hair{0}_h{1}.png", recordHairStyle, recordHairColor);
            string face = string.Format("HairPage/hair{0}_q/hair{0}_q{1}.png", recordHairStyle, recordHairColor);
            // Both halves have to be cached; if either is missing, both are loaded again.
            if (BasePageManager.loadedSprite.ContainsKey(hand) && BasePageManager.loadedSprite.ContainsKey(face))
            {
                hairStyleObj.Find("h").GetComponent<SpriteRenderer>().sprite = BasePageManager.loadedSprite[hand];
                hairStyleObj.Find("q").GetComponent<SpriteRenderer>().sprite = BasePageManager.loadedSprite[face];
            }
            else
            {
                ChangeHairColor(ModelController.recordId["hairstyle"], ModelController.recordId["haircolor"]);
            }
        }
        else
        {
            string filePath = string.Format("HairPage/hair{0}/hair{0}_{1}.png", recordHairStyle, recordHairColor);
            if (BasePageManager.loadedSprite.ContainsKey(filePath))
            {
                hairStyleObj.GetComponent<SpriteRenderer>().sprite = BasePageManager.loadedSprite[filePath];
            }
            else
            {
                ChangeHairColor(ModelController.recordId["hairstyle"], ModelController.recordId["haircolor"]);
            }
        }
    }

    #region Button Method
    public void OnClickEyesTool()
    {
    }

    public void ChangeEyes(GameObject go)
    {
        // The id is the text after the last underscore of the button name, e.g. Eyes_3 gives 3.
        // For eyes it is also parsed and recorded so Init can restore it.
        string id = go.name.Substring(go.name.LastIndexOf("_") + 1);
        string filePath = string.Format("makeup/eyes/{0}.png", id);
        StartCoroutine(LoadSpriteAndReplace(filePath, eyes));
        GamePageManager.gamePageInstance.PlayGeneralRandomSound();
        ModelController.recordId["eyes"] = int.Parse(id);
    }

    public void ChangeEyebrow(GameObject go)
    {
        string id = go.name.Substring(go.name.LastIndexOf("_") + 1);
        string filePath = string.Format("makeup/eyebrow/{0}.png", id);
        StartCoroutine(LoadTexture(filePath, (Texture2D tx) =>
        {
            eyebrowTool.SetReplaceTexture(tx);
        }));
        GamePageManager.gamePageInstance.PlayGeneralRandomSound();
    }

    public void ChangeEyeliner(GameObject go)
    {
        string id = go.name.Substring(go.name.LastIndexOf("_") + 1);
        string filePath = string.Format("makeup/eyeliner/{0}.png", id);
        StartCoroutine(LoadTexture(filePath, (Texture2D tx) =>
        {
            eyelinerTool.SetReplaceTexture(tx);
        }));
        GamePageManager.gamePageInstance.PlayGeneralRandomSound();
    }

    public void ChangeEyeshadow(GameObject go)
    {
        string id = go.name.Substring(go.name.LastIndexOf("_") + 1);
        string filePath = string.Format("makeup/eyeshadow/{0}.png", id);
        StartCoroutine(LoadTexture(filePath, (Texture2D tx) =>
        {
            eyeshadowTool.SetReplaceTexture(tx);
        }));
        GamePageManager.gamePageInstance.PlayGeneralRandomSound();
    }

    public void ChangeEyelash(GameObject go)
    {
        string id = go.name.Substring(go.name.LastIndexOf("_") + 1);
        string filePath = string.Format("makeup/eyelash/{0}.png", id);
        StartCoroutine(LoadTexture(filePath, (Texture2D tx) =>
        {
            eyelashTool.SetReplaceTexture(tx);
        }));
        GamePageManager.gamePageInstance.PlayGeneralRandomSound();
    }

    public void OnEyelashToollEnd()
    {
        // Voice 4 plays only the first time an eyelash stroke ends.
        MakeupPageManager.Instance.uiController.PlayToolVoice(4);
    }

    public void ChangeBlush(GameObject go)
    {
        string id = go.name.Substring(go.name.LastIndexOf("_") + 1);
        string filePath = string.Format("makeup/blush/{0}.png", id);
        StartCoroutine(LoadTexture(filePath, (Texture2D tx) =>
        {
            blushTool.SetReplaceTexture(tx);
        }));
        GamePageManager.gamePageInstance.PlayGeneralRandomSound();
    }

    public void ChangeSingleLipstick(GameObject go)
    {
        string id = go.name.Substring(go.name.LastIndexOf("_") + 1);
        string filePath = string.Format("makeup/lip/matte_lip/{0}.png", id);
        StartCoroutine(LoadTexture(filePath, (Texture2D tx) =>
        {
            singleLipstickTool.SetReplaceTexture(tx);
            // Lipstick tools also keep the texture in _lastTexture as well as the replace texture.
            singleLipstickTool._lastTexture = tx;
        }));
        GamePageManager.gamePageInstance.PlayGeneralRandomSound();
    }

    public void ChangeMutiLipstick(GameObject go)
    {
        string id = go.name.Substring(go.name.LastIndexOf("_") + 1);
        string filePath = string.Format("makeup/lip/pearly_lip/{0}.png", id);
        StartCoroutine(LoadTexture(filePath, (Texture2D tx) =>
        {
            multiLipstickTool.SetReplaceTexture(tx);
            multiLipstickTool._lastTexture = tx;
        }));
        GamePageManager.gamePageInstance.PlayGeneralRandomSound();
    }

    public void OnMutiLipstickToollEnd()
    {
        // Voice 7 plays only the first time a multi-color lipstick stroke ends.
        MakeupPageManager.Instance.uiController.PlayToolVoice(7);
    }

    #endregion
    #region Save Image

    public void SaveImageToLocal()
    {
        saveImageContainer = makeup;
        SaveImage();
    }

    void SaveImage()
    {
        // Captures a 200 by 200 PNG named MAKEUP_FACE from a 768 by 1024 render of the makeup.
        string filename = "MAKEUP_FACE";
        Vector2 textureSize = new Vector2(200, 200);
        //设定
        var parent = saveImageContainer.parent;
        var position = saveImageContainer.localPosition;
        var scale = saveImageContainer.localScale;
        // The container is detached, set to unit scale and moved to the world origin so the
        // capture camera at x and y 0 frames it the same way each time. Its parent, position and
        // scale are restored after rendering.
        saveImageContainer.parent = null;
        saveImageContainer.localScale = Vector3.one;
        saveImageContainer.position = Vector3.zero;
        Vector2 center = new Vector2(0, 0);
        Vector2 size = new Vector2(768, 1024);
        // The crop centre is offset by -70 in x and +50 in y from the render centre, giving 314,
        // 562 for a 768 by 1024 render.
        Vector2 saveCenter = new Vector2(size.x / 2 - 70, size.y / 2 + 50);
        //生成截图用的camera
        var saveRt = RenderTexture.GetTemporary((int)size.x, (int)size.y, 16, RenderTextureFormat.ARGB32);
        saveRt.autoGenerateMips = false;
        var go = new GameObject();
        var camera = go.AddComponent<Camera>();
        // The temporary camera copies the main camera's projection and clip planes so sizes match
        // the game view, but it renders only the SaveImageLayer layer.
        camera.clearFlags = Camera.main.clearFlags;
        camera.backgroundColor = Camera.main.backgroundColor;
        camera.orthographic = Camera.main.orthographic;
        camera.orthographicSize = Camera.main.orthographicSize;
        camera.nearClipPlane = Camera.main.nearClipPlane;
        camera.farClipPlane = Camera.main.farClipPlane;
        camera.transform.position = new Vector3(center.x, center.y, Camera.main.transform.position.z);
        camera.cullingMask = 1 << LayerMask.NameToLayer("SaveImageLayer");
        camera.targetTexture = saveRt;
        // Render draws once into the temporary texture, and the target is cleared before the
        // camera object is destroyed.
        camera.Render();
        camera.targetTexture = null;
        //还原
        Destroy(go);
        saveImageContainer.SetParent(parent);
        saveImageContainer.localScale = scale;
        saveImageContainer.localPosition = position;
        //截取图片
        PerformKit.SaveRenderTextureToPNG(saveRt, filename, saveCenter, textureSize);

        if (saveRt != null) RenderTexture.ReleaseTemporary(saveRt);
    }
    #endregion



    #region
    public void ChangeToMapScene(bool bNoPopup)
    {
        if (bNoPopup)
        {
            if (makeup != null)
            {
                // Detaching makes the makeup object a root, which DontDestroyOnLoad needs. It is
                // then hidden and stored in notdestroyMakeup for the next Init to pick up.
                makeup.parent = null;
                SaveImageToLocal();
                DontDestroyOnLoad(makeup.gameObject);
                makeup.gameObject.SetActive(false);
                notdestroyMakeup = makeup;
            }
            Loading.Create("MapPage");
        }
        else
        {
            // Without bNoPopup, the same steps run only if the confirm popup returns true; false
            // leaves the scene unchanged.
            var confirmPopUp = ConfirmPopUpController.CreateAlert();
            confirmPopUp.Show(string.Empty, (bool flag) => {
                if (flag)
                {
                    if (makeup != null)
                    {
                        makeup.parent = null;
                        SaveImageToLocal();
                        DontDestroyOnLoad(makeup.gameObject);
                        makeup.gameObject.SetActive(false);
                        notdestroyMakeup = makeup;
                    }
                    Loading.Create("MapPage");
                }
            });
        }
    }
    #endregion
}
