/*
 * Draws on a set of render-texture painters in one of two modes. In MoveFinger mode, clicking the
 * tool makes it the static currentTool and Update turns mouse presses and moves into strokes. In
 * DragTool mode, strokes follow the dragged tool between drag begin and drag end. ScribbleType
 * picks what a stroke does: draw, erase, or a replace pass in which painter 0 erases while painter
 * 1 draws a source texture that is stamped onto painter 0 when the drag ends. Painters are
 * prepared lazily through InitPainter, which applies this tool's pen texture and scale.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

public class ScribbleTool : BaseTool
{
    /// <summary>
    /// MoveFinger tools draw from Update while they are the current tool; DragTool tools draw only
    /// inside the drag callbacks.
    /// </summary>
    public enum ScribbleMode
    {
        MoveFinger,
        DragTool,
    }

    public enum ScribbleType
    {
        Scribble,
        Erase,
        Replace,
        ReplaceErase,
    }

    [Space]
    [Header("Scribble Tool")]
    public ScribbleMode _scribbleMode;
    public ScribbleType _scribbleType;
    public RenderTexturePainter[] _arrayPainter;
    public Texture _penTexture;
    public Texture2D _eraseTexture;
    public bool _useLastTexture;
    public Texture2D _lastTexture;


    [Header("Use Finger Move")]
    private bool _isFingerMoved;
    private bool _isMousePressed;
    public Image _finger;
    public bool _isHideFingerInMove;
    /// <summary>
    /// The finger's local position captured by InitTool; ShowFinger puts the finger back here every
    /// time it appears.
    /// </summary>
    private Vector3 _cacheFingerPos;
    private Vector3 _mousePressPos;
    /// <summary>
    /// While true, Update ignores all mouse input even when this tool is current.
    /// </summary>
    protected bool _isStopFingerTouch;

    [Header("Particle Effect")]
    public ParticleSystem _particleDragging;
    [Header("Click Item Callback")]
    [SerializeField]
    private UnityEvent _onShowSidebar = new UnityEvent();
    public UnityEngine.Events.UnityEvent OnShowSidebarEvent { get { return _onShowSidebar; } }
    /// <summary>
    /// Applied to painters only when greater than 0, so 0 or a negative value keeps each painter's
    /// own brushScale.
    /// </summary>
    public float _penScale = 1.0f;


    protected override void Start()
    {
        base.Start();
        // Runs as a coroutine because InitTool yields a frame before each painter it initialises.
        StartCoroutine(InitTool());
    }

    public IEnumerator InitTool()
    {
        if (ScribbleMode.MoveFinger == _scribbleMode && null != _finger)
        {
            _cacheFingerPos = _finger.transform.localPosition;
        }

        if (_scribbleMode == ScribbleMode.DragTool && _scribbleType == ScribbleType.Erase)
        {
            foreach (RenderTexturePainter painter in _arrayPainter)
            {
                // Only painters that don't auto-initialise, are flagged for erase, have no source
                // texture and carry a texture path qualify; each one waits for the end of a frame
                // first, so three such painters take three frames.
                if (!painter.isAutoInit && painter.isErase && null == painter.sourceTexture && painter.m_sourceTexturePath != null)
                {
                    yield return new WaitForEndOfFrame();
                    InitPainter(painter);
                }
            }
        }
    }

    #region ClickTool
    protected override void OnClickTool()
    {
        base.OnClickTool();
        ClickAction();
    }

    protected virtual void ClickAction()
    {
        // Replace tools never draw on click; they only raise the sidebar event.
        if(_scribbleType == ScribbleType.Replace)
        {
            _onShowSidebar.Invoke();
            return;
        }

        if (_scribbleMode == ScribbleMode.DragTool)  //Drag屬性的筆刷完全由拖放來控制，只有在Drop solt上的時候才能對畫布進行繪畫
        {
            return;
        }
        // Resets the animation of the scribble tool that was current, including this one when it
        // is clicked a second time.
        if (null != currentTool && currentTool is ScribbleTool)
        {
            currentTool.ResetAnim();
        }
        // Clicks toggle: the first activates this tool, initialises every painter and shows the
        // finger; a second click on the same tool clears currentTool and fades the finger out.
        if (this != currentTool)
        {
            PlayRotateAnim();
            currentTool = this;

            foreach (RenderTexturePainter painter in _arrayPainter)
            {
                InitPainter(painter);
            }
            ShowFinger();
        }
        else
        {
            currentTool = null;
            HideFinger();
        }
    }
    #endregion

    #region Handle Finger
    protected void ShowFinger()
    {
        if (null == _finger)
        {
            return;
        }
        _finger.gameObject.SetActive(true);

        if (_isHideFingerInMove)
        {
            _finger.enabled = true;
        }

        _finger.transform.SetAsLastSibling();
        _finger.transform.localPosition = _cacheFingerPos;
        // Killing running tweens first stops a pending hide fade from deactivating the finger
        // after this fade-in starts from alpha 0.
        _finger.DOKill();
        _finger.color = new Color(1, 1, 1, 0);
        _finger.DOFade(1, 0.5f);
    }

    protected void HideFinger(HideFingerCallback callback = null)
    {
        if (null == _finger)
        {
            return;
        }
        _finger.DOKill();
        // Deactivation and the callback run only after the 0.5 s fade completes; a DOKill on the
        // finger before then cancels both.
        _finger.DOFade(0, 0.5f).OnComplete(delegate ()
        {
            _finger.gameObject.SetActive(false);
            if(callback!=null)
            {
                callback();
            }
        });
    }
    #endregion

    protected delegate void HideFingerCallback();

    /// <summary>
    /// Lets other tools, such as ScribbleCleanTool, release whichever ScribbleTool is current:
    /// finger tools get their animation reset, the finger fades out over 0.5 s and is then
    /// deactivated, and clearing currentTool makes that tool's Update return early.
    /// </summary>
    public static void DisableCurrentScribbleTool()
    {
        if (null != currentTool && currentTool is ScribbleTool)
        {
            ScribbleTool st = currentTool as ScribbleTool;
            if (ScribbleMode.MoveFinger == st._scribbleMode)
            {
                st.ResetAnim();
            }
            UnityEngine.UI.Image finger = st._finger;
            if (null != finger)
            {
                finger.DOKill();
                finger.DOFade(0, 0.5f).OnComplete(delegate ()
                {
                    finger.gameObject.SetActive(false);
                });
            }

            currentTool = null;
        }
    }

    public void ResetPainter()
    {
        if(_scribbleType == ScribbleType.Replace)
        {
            RenderTexturePainter mainPainter = _arrayPainter[0];
        }
        else
        {
            // Every painter outside Replace mode gets its canvas reset.
            foreach (RenderTexturePainter painter in _arrayPainter)
            {
                painter.ResetCanvas();
            }
        }
    }

    public void ResetPainterStatus(bool isEraser)
    {
        foreach (RenderTexturePainter painter in _arrayPainter)
        {
            painter.isErase = isEraser;
        }
    }

    protected IEnumerator FadeOutPaintCanvas()
    {
        foreach (RenderTexturePainter painter in _arrayPainter)
        {
            if (painter.isInited)
            {
                // Each initialised painter fades in turn: i runs 0, 2 … 98, giving 50 frames with
                // alpha 1.0, 0.98 … 0.02 before Dispose, so two painters take about 100 frames.
                for(int i = 0; i < 100; i += 2)
                {
                    painter.canvasAlpha = 1 - i * 0.01f;
                    yield return new WaitForEndOfFrame();
                }

                painter.Dispose();
            }
        }
    }

    public override void ResetStatus()
    {
        base.ResetStatus();

        // Erase tools and tools with keepStatus keep their canvas. Stopping the coroutine by name
        // before starting it by name restarts the fade rather than running two at once.
        if (!keepStatus && _scribbleType != ScribbleType.Erase)
        {
            StopCoroutine("FadeOutPaintCanvas");
            StartCoroutine("FadeOutPaintCanvas");
        }

        DisableCurrentScribbleTool();
    }

    public override void InitStatus()
    {
    }

    /// <summary>
    /// not set
    ///  1. isErase
    /// </summary>
    /// <param name="painter"></param>
    /// <param name="texturePath"></param>
    protected void InitPainter(RenderTexturePainter painter, string texturePath = null)
    {
        // The source texture is looked up and assigned before Init; Init itself runs only while
        // isInited is false. The pen texture is replaced only when _penTexture is set, and the
        // scale only when _penScale is above 0.
        if (texturePath != null)
        {
            painter.sourceTexture = BasePageManager.loadedTexture2D[texturePath];
        }
        if (!painter.isInited)
        {
            painter.Init();
        }
        painter.penTex = null != _penTexture ? _penTexture : painter.penTex;
        painter.brushScale = _penScale > 0 ? _penScale  : painter.brushScale;
    }

    /// <summary>
    /// The assignment happens only after the asynchronous load completes; a failed load passes
    /// null, leaving painter 0 without a source texture. Init is not called here.
    /// </summary>
    public void SetInitPainterTexture(string path)
    {
        RenderTexturePainter mainPainter = _arrayPainter[0];
        StartCoroutine(LoadTexture(path, delegate (Texture2D obj)
        {
            mainPainter.sourceTexture = obj;

        }));
    }

    /// <summary>
    /// Does what InitPainter does, applied to painter 0 only.
    /// </summary>
    public void InitPainterTexture(string path = null)
    {
        RenderTexturePainter mainPainter = _arrayPainter[0];
        if(path!=null)
        {
            mainPainter.sourceTexture = BasePageManager.loadedTexture2D[path];
        }

        if (!mainPainter.isInited)
        {
            mainPainter.Init();
        }
        mainPainter.penTex = null != _penTexture ? _penTexture : mainPainter.penTex;
        mainPainter.brushScale = _penScale > 0 ? _penScale : mainPainter.brushScale;
    }

    /// <summary>
    /// Acts only for Replace tools, needs at least two painters, initialises both and then gives
    /// them the same source texture.
    /// </summary>
    public void SetReplaceTexture(Texture2D texture)
    {
        if (_scribbleType != ScribbleType.Replace)
        {
            return;
        }

        RenderTexturePainter mainPainter = _arrayPainter[0];
        RenderTexturePainter helperPainter = _arrayPainter[1];
        InitPainter(mainPainter);
        InitPainter(helperPainter);

        mainPainter.sourceTexture = texture;
        helperPainter.sourceTexture = texture;
    }

    /// <summary>
    /// A null or destroyed texture is ignored, so the previous backup stays in place.
    /// </summary>
    public void SetBackupTexture(Texture2D texture)
    {
        if (!texture)
        {
            return;
        }
        _lastTexture = texture;
    }

    protected IEnumerator LoadTexture(string url, Action<Texture2D> callBack=null)
    {
        // The url is appended to FileUtil.streamingAssetPath. On success the callback gets a
        // clamped texture named after the url; on error it gets null, and the request is disposed
        // either way.
        var www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            if (www.error == null || www.error.Length == 0)
            {
                var target = www.textureNonReadable;
                target.wrapMode = TextureWrapMode.Clamp;
                target.name = url;
                if (callBack != null)
                {
                    callBack.Invoke(target);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack.Invoke(null);
                }
            }
        }
        www.Dispose();
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        if (_particleDragging)
        {
            _particleDragging.Play();
        }
        // The particle starts in both modes, but the painter setup below runs only for DragTool
        // tools.
        if (_scribbleMode != ScribbleMode.DragTool)
        {
            return;
        }

        // Registering as current lets DisableCurrentScribbleTool release this tool too.
        currentTool = this;

        if (_scribbleType == ScribbleType.Replace || _scribbleType == ScribbleType.ReplaceErase)
        {
            // The backup texture is passed to SetReplaceTexture, which acts only for Replace
            // tools.
            if (_useLastTexture && null != _lastTexture)
            {
                SetReplaceTexture(_lastTexture);
            }
            RenderTexturePainter mainPainter = _arrayPainter[0];
            RenderTexturePainter helperPainter = _arrayPainter[1];
            InitPainter(mainPainter);
            InitPainter(helperPainter);

            // The helper draws the erase texture in ReplaceErase mode and otherwise the main
            // painter's own source texture.
            if (_scribbleType == ScribbleType.ReplaceErase)
            {
                helperPainter.sourceTexture = _eraseTexture;
            }
            else
            {
                helperPainter.sourceTexture = mainPainter.sourceTexture;
            }
            // The main painter erases along the stroke while the helper draws with standard alpha
            // blending; OnDragToolEnd switches the helper back to One/Zero.
            mainPainter.isErase = true;
            helperPainter.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.SrcAlpha);
            helperPainter.canvasMat.SetFloat("_BlendDst", (float)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);

            if (_scribbleType == ScribbleType.ReplaceErase)//ReplaceErase模式下，第一张纹理为闭合状态，需要额外初始化两张橡皮纹理
            {
                for (int i = 2; i < _arrayPainter.Length; ++i)
                {
                    RenderTexturePainter extraPainter = _arrayPainter[i];
                    InitPainter(extraPainter);

                    extraPainter.isErase = true;
                }
            }
        }
        else
        {
            // Scribble forces drawing and Erase forces erasing; any other type keeps each
            // painter's current isErase.
            foreach (RenderTexturePainter painter in _arrayPainter)
            {
                InitPainter(painter);
                bool state = painter.isErase;
                if (ScribbleType.Scribble == _scribbleType)
                {
                    state = false;
                }
                else if (ScribbleType.Erase == _scribbleType)
                {
                    state = true;
                }
                painter.isErase = state;
            }
        }
    }

    //在拖拽阶段
    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        if (_scribbleMode != ScribbleMode.DragTool || null == drager)
        {
            return;
        }

        // Draws at triggerPos when set, otherwise at the dragged object, in main-camera screen
        // space.
        Transform target = drager.triggerPos != null ? drager.triggerPos : drager.dragTarget;
        Vector3 pos = Camera.main.WorldToScreenPoint(target.position);
        foreach (RenderTexturePainter painter in _arrayPainter)
        {
            painter.Drawing(pos);
        }
    }

    //在拖拽动画已结束
    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);

        if (_scribbleMode != ScribbleMode.DragTool)
        {
            return;
        }
        foreach (RenderTexturePainter painter in _arrayPainter)
        {
            painter.EndDraw();
        }

        // The replace pass is committed here. The helper's blend goes back to One/Zero and the
        // main painter leaves erase mode. ClickDraw runs on the main painter at the helper's
        // screen position with the main render texture and the helper's material, and then the
        // helper is cleared. Extra ReplaceErase painters also leave erase mode.
        if (_scribbleType == ScribbleType.Replace || _scribbleType == ScribbleType.ReplaceErase)
        {
            RenderTexturePainter mainPainter = _arrayPainter[0];
            RenderTexturePainter helperPainter = _arrayPainter[1];
            helperPainter.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.One);
            helperPainter.canvasMat.SetFloat("_BlendDst", (float)UnityEngine.Rendering.BlendMode.Zero);
            mainPainter.isErase = false;
            mainPainter.ClickDraw(Camera.main.WorldToScreenPoint(helperPainter.transform.position), Camera.main, mainPainter.renderTexture,1 , helperPainter.canvasMat);
            helperPainter.ClearCanvas();
            if (_scribbleType == ScribbleType.ReplaceErase)
            {
                for (int i = 2; i < _arrayPainter.Length; ++i)
                {
                    RenderTexturePainter extraPainter = _arrayPainter[i];
                    extraPainter.isErase = false;
                }
            }
        }
        else if (_scribbleType == ScribbleType.Erase)
        {
            foreach (RenderTexturePainter painter in _arrayPainter)
            {
                // In this branch the type is always Erase, so every painter ends with isErase
                // false.
                bool state = !painter.isErase;
                if (ScribbleType.Scribble == _scribbleType)
                {
                    state = true;
                }
                else if (ScribbleType.Erase == _scribbleType)
                {
                    state = false;
                }
                painter.isErase = state;
            }
        }

        // Raised only for DragTool tools, because MoveFinger tools return earlier.
        onToolEnd.Invoke();
    }

    //在拖拽结束到位动画执行完毕
    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        base.OnDragToolTweenOver(drag);
        if (_particleDragging)
        {
            _particleDragging.Stop();
        }
    }

    protected virtual void MouseButtonDownAction()
    {
    }

    protected virtual void MouseButtonMovingAction()
    {
    }

    protected virtual void MouseButtonUpAction()
    {
    }

    /// <summary>
    ///  处理Finger的
    /// </summary>
    void Update()
    {
        // Only the current MoveFinger tool handles input here, and only while finger touch is not
        // stopped.
        if (_scribbleMode == ScribbleMode.DragTool)
        {
            return;
        }

        if (this != currentTool)
        {
            return;
        }

        if (_isStopFingerTouch)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // The press point is recorded only when no move is in progress; it is the reference
            // for the 10-pixel move threshold.
            if (!_isFingerMoved)
            {
                _mousePressPos = Input.mousePosition;
            }
            _isMousePressed = true;
            MouseButtonDownAction();
            onToolStart.Invoke();
            // An assigned audio clip takes precedence over the sound path; the same precedence
            // applies to the drag and end sounds.
            if(startDragSound)
            {
                AudioManager.Instance.PlaySoundEffect(startDragSound);
            }
            else if(!string.IsNullOrEmpty(startDragSoundPath))
            {
                AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
            }
        }

        if (Input.GetMouseButton(0))
        {
            //判断为Moveing
            if (!_isFingerMoved && Vector3.Distance(Input.mousePosition, _mousePressPos) > 10f)
            {
                _isFingerMoved = true;
                if (_isHideFingerInMove)
                {
                    _finger.DOKill();
                    _finger.enabled = false;
                }

                if(dragingToolSound)
                {
                    // The looping drag sound's id is kept so the release branch can stop it.
                    m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSound,1,true);
                }
                else if(!string.IsNullOrEmpty(dragingToolSoundPath))
                {
                    m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true);
                }
            }

            if (_isFingerMoved)
            {
                Vector2 pos;
                // The finger follows the pointer inside its parent's rect, and painters draw at
                // the finger's screen point, but only while the finger is its parent's last child,
                // as ShowFinger arranges.
                if (_finger && RectTransformUtility.ScreenPointToLocalPointInRectangle(_finger.transform.parent as RectTransform, Input.mousePosition, Camera.main, out pos)
                    && _finger.transform.GetSiblingIndex() == _finger.transform.parent.childCount - 1)
                {
                    _finger.rectTransform.anchoredPosition = pos;
                    Vector3 a = Camera.main.WorldToScreenPoint(_finger.transform.position);
                    foreach (RenderTexturePainter painter in _arrayPainter)
                    {
                        painter.Drawing(a);
                    }
                }
            }
            else
            {
                // Before the move threshold is crossed, painters draw directly at the mouse
                // position.
                foreach (RenderTexturePainter painter in _arrayPainter)
                {
                    painter.Drawing(Input.mousePosition);
                }
            }

            MouseButtonMovingAction();
        }

        // A release is handled only after this tool has recorded a press or a move; it stops the
        // drag sound, resets both flags and closes every painter's stroke.
        if (Input.GetMouseButtonUp(0) && (_isFingerMoved || _isMousePressed))
        {
            if (endDragSound)
            {
                AudioManager.Instance.PlaySoundEffect(endDragSound);
            }
            else if (!string.IsNullOrEmpty(endDragSoundPath))
            {
                AudioManager.Instance.PlaySoundEffect(endDragSoundPath);
            }
            if (!string.IsNullOrEmpty(m_dragingToolSoundId))
            {
                AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
                m_dragingToolSoundId = null;
            }

            _isFingerMoved = false;
            _isMousePressed = false;
            foreach (RenderTexturePainter painter in _arrayPainter)
            {
                painter.EndDraw();
            }
            MouseButtonUpAction();
            onToolEnd.Invoke();
        }
    }
}
