/*
 * Drives a DragonBones dress-up character: UI handlers parse an item number from the clicked
 * object's name, record it in the static recordId table, and swap slot images through textures
 * loaded by LoadTexture coroutines. Each handler then plays a sound, moves and plays a particle at
 * the body part, sets a step flag and asks the dress page to check completion. ShowDressup
 * rebuilds the whole outfit, hair and makeup from recordId with defaults for missing keys, while
 * ShowFirstDress and the ChangePractice methods apply fixed looks. Every slot swap goes through
 * UnityFactory.ReplaceSlotDisplay with the same DragonBones data name and the armatureName field,
 * and Awake must run before any of them so the armature and hair transforms are set.
 */
using DragonBones;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModelController : BaseView
{
    /// <summary>
    /// Positions where the selection particle is moved when the matching item is chosen; each must
    /// be assigned in the Inspector because PlayParticle reads its position.
    /// </summary>
    public Transform jacketPos;
    public Transform pantPos;
    public Transform shoePos;
    public Transform socksPos;
    public Transform headdressPos;

    /// <summary>
    /// Overwritten in Awake by the armature's direct child named "dress", so any Inspector value is
    /// replaced.
    /// </summary>
    public Transform dress;//连衣裙

    [Header("头发")]
    public Transform hair1;
    public Transform hair2;
    public Transform hair3_q;
    public Transform hair3_h;
    public Transform hair4;
    public Transform hair5_q;
    public Transform hair5_h;
    public Transform hair6;

    [Header("Makeup")]
    public Transform eyes;

	public Particle2DSystem select_particle;
    /// <summary>
    /// Indexed by PlaySkatingAnimation, so valid ids are 0 to 5; the first entry is also the idle
    /// animation ShowDressup plays.
    /// </summary>
    private string[] m_animationsName = new string[] { "0_hu_xi", "1_da_bu", "2_dao_tui", "3_tai_tui", "4_xia_dun", "5_jiao_cha"};

    public UnityArmatureComponent unityArmature;
    public string dragonBonesName;
    public string armatureName;
    public Sprite transparentSprite;
	/// <summary>
	/// Static, so it is shared by every ModelController and outlives scene changes; the Change
	/// methods below write it, and ShowDressup reads it to rebuild the look, treating a missing key
	/// or a value of 0 or less as "not chosen".
	/// </summary>
	public static Dictionary<string,int> recordId=new Dictionary<string,int>();

    /// <summary>
    /// Resolves the armature and its named child transforms once; every other method relies on
    /// unityArmature being non-null after this.
    /// </summary>
    private void Awake()
    {
        if (unityArmature == null)
        {
            // The true argument also searches inactive children, so an armature that starts
            // disabled is still found.
            unityArmature = GetComponentInChildren<UnityArmatureComponent>(true);
        }

        UnityFactory.factory.autoSearch = true;

        // Transform.Find looks only at direct children by name and returns null when none matches;
        // ShowDress tolerates null, ShowHair does not.
        dress = unityArmature.transform.Find("dress");

        hair1 = unityArmature.transform.Find("hair1");
        hair2 = unityArmature.transform.Find("hair2");
        hair3_q = unityArmature.transform.Find("hair3_q");
        hair3_h = unityArmature.transform.Find("hair3_h");
        hair4 = unityArmature.transform.Find("hair4");
        hair5_q = unityArmature.transform.Find("hair5_q");
        hair5_h = unityArmature.transform.Find("hair5_h");
        hair6 = unityArmature.transform.Find("hair6");

        eyes = unityArmature.transform.Find("eyes");
	
    }

    /// <summary>
    /// UI entry point: the item number is the text after the last underscore, e.g. an object named
    /// "jacket_3" gives "3"; with no underscore LastIndexOf returns -1 and the whole name is
    /// parsed, and a non-numeric suffix makes int.Parse throw before any state changes.
    /// </summary>
    public void ChangeJacket(GameObject go)
	{
		string idx = go.name.Substring(go.name.LastIndexOf("_") + 1);
		ChangeJacket(int.Parse(idx));
        GamePageManager.gamePageInstance.PlayGeneralRandomSound();
		PlayParticle(jacketPos.position);
		// The step flag is set before CheckCompleteAll so the check already sees this choice.
		GamePageManager.gamePageInstance.STEP_1 = true;
		DressPageManager.Instance.CheckCompleteAll();
	}

    /// <summary>
    /// Records the choice first, then starts three independent texture loads; the slots change only
    /// when each callback runs, so their order is not fixed.
    /// </summary>
    private void ChangeJacket(int idx)
	{
		recordId["jacket"] = idx;

        // body
        string slotName = "jacket0";
        string file = string.Format("dressup/jacket0/jacket0_{0}.png", idx);
        // For the body slot a missing texture leaves the previous jacket in place, while the
        // sleeves below fall back to the transparent sprite, so a jacket without sleeve art shows
        // bare arms rather than the old sleeves.
        StartCoroutine(LoadTexture(file, (tx) => {
            if (tx != null)
                UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName, slotName, unityArmature.armature.GetSlot(slotName), tx, new Material(Shader.Find("Sprites/Default")));
        }));
        //袖子左
        string file2 = string.Format("dressup/jacket_l/jacket_l2_{0}.png", idx);
        string slotName2 = "jacket_l";
        StartCoroutine(LoadTexture(file2, (tx) => {
            if (tx == null) tx = transparentSprite.texture;
            UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName2, slotName2, unityArmature.armature.GetSlot(slotName2), tx, new Material(Shader.Find("Sprites/Default")));
        }));
        //袖子右
        string file3 = string.Format("dressup/jacket_r/jacket_r2_{0}.png", idx);
        string slotName3 = "jacket_r";
        StartCoroutine(LoadTexture(file3, (tx) => {
            if (tx == null) tx = transparentSprite.texture;
            UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName3, slotName3, unityArmature.armature.GetSlot(slotName3), tx, new Material(Shader.Find("Sprites/Default")));
        }));
	}

    /// <summary>
    /// Same name parsing as ChangeJacket; sets STEP_2 for the bottoms choice.
    /// </summary>
    public void ChangePant(GameObject go)
	{
		string idx = go.name.Substring(go.name.LastIndexOf("_") + 1);
		ChangePant(int.Parse(idx));
        GamePageManager.gamePageInstance.PlayGeneralRandomSound();
		PlayParticle(pantPos.position);
		GamePageManager.gamePageInstance.STEP_2 = true;
		DressPageManager.Instance.CheckCompleteAll();
	}

    /// <summary>
    /// All three bottoms slots fall back to the transparent sprite, so choosing a number with no
    /// art for a slot clears that slot instead of keeping the last image.
    /// </summary>
    private void ChangePant(int idx)
	{
		recordId["pant"] = idx;

		string slotName = "bottoms";	
		string file = string.Format("dressup/bottoms/bottoms{0}.png", idx);
		StartCoroutine(LoadTexture(file, (tx) => {
            if (tx == null) tx = transparentSprite.texture;
            UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName, slotName, unityArmature.armature.GetSlot(slotName), tx, new Material(Shader.Find("Sprites/Default")));
        }));
                
		// 裤子右
		string file2 = string.Format("dressup/bottoms_r/bottoms{0}_r.png", idx);
        string slotName2 = "bottoms9_r";
        StartCoroutine(LoadTexture(file2, (tx) => {
            if (tx == null) tx = transparentSprite.texture;
            UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName2, slotName2, unityArmature.armature.GetSlot(slotName2), tx, new Material(Shader.Find("Sprites/Default")));
		}));

		// 裤子 裙子
		string file3 = string.Format("dressup/bottoms_dress/bottoms{0}.png", idx);
        string slotName3 = "bottoms_dress";
        StartCoroutine(LoadTexture(file3, (tx) => {
            if (tx == null) tx = transparentSprite.texture;
            UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName3, slotName3, unityArmature.armature.GetSlot(slotName3), tx, new Material(Shader.Find("Sprites/Default")));
		}));
	}

	/// <summary>
	/// Same parsing as ChangeJacket; shoes set STEP_3.
	/// </summary>
	public void ChangeShoes(GameObject go)
	{
		string idx = go.name.Substring(go.name.LastIndexOf("_") + 1);
		ChangeShoes(int.Parse(idx));
        GamePageManager.gamePageInstance.PlayGeneralRandomSound();
		PlayParticle(shoePos.position);
		GamePageManager.gamePageInstance.STEP_3 = true;
		DressPageManager.Instance.CheckCompleteAll();
	}

	/// <summary>
	/// Unlike bottoms, a missing shoe texture leaves the old shoe showing, e.g. idx 6 loads
	/// "dressup/shoe_l/shoe_l6.png" and "dressup/shoe_r/shoe_r6.png".
	/// </summary>
	private void ChangeShoes(int idx)
	{
		recordId["shoe"] = idx;
		//左鞋
		string slotName = "shoe_l";	
		string file = string.Format("dressup/shoe_l/shoe_l{0}.png", idx);
		StartCoroutine(LoadTexture(file, (tx) => {
			if (tx != null)
                UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName, slotName, unityArmature.armature.GetSlot(slotName), tx, new Material(Shader.Find("Sprites/Default")));
		}));

		// 右鞋
		string file2 = string.Format("dressup/shoe_r/shoe_r{0}.png", idx);
        string slotName2 = "shoe_r";
        StartCoroutine(LoadTexture(file2, (tx) => {
			if (tx != null)
                UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName2, slotName2, unityArmature.armature.GetSlot(slotName2), tx, new Material(Shader.Find("Sprites/Default")));
		}));

	}

	/// <summary>
	/// Headdress sets STEP_5, while socks below set STEP_4, so step numbers do not follow the
	/// method order in this class.
	/// </summary>
	public void ChangeHeaddress(GameObject go)
	{
		string idx = go.name.Substring(go.name.LastIndexOf("_") + 1);
		ChangeHeaddress(int.Parse(idx));
        GamePageManager.gamePageInstance.PlayGeneralRandomSound();
		PlayParticle(headdressPos.position);
		GamePageManager.gamePageInstance.STEP_5 = true;
		DressPageManager.Instance.CheckCompleteAll();
	}


	/// <summary>
	/// The file is named by the number alone, e.g. idx 2 loads "dressup/headdress/2.png"; a failed
	/// load keeps the previous headdress.
	/// </summary>
	private void ChangeHeaddress(int idx)
	{
		recordId["headdress"] = idx;

		string slotName = "headdress";
		string file = string.Format("dressup/headdress/{0}.png", idx);
		StartCoroutine(LoadTexture(file, (tx) => {
			if (tx != null)
                UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName, slotName, unityArmature.armature.GetSlot(slotName), tx, new Material(Shader.Find("Sprites/Default")));
		}));
	}

	/// <summary>
	/// Same parsing as ChangeJacket; socks set STEP_4.
	/// </summary>
	public void ChangeSocks(GameObject go)
	{
        string idx = go.name.Substring(go.name.LastIndexOf("_") + 1);
		ChangeSocks(int.Parse(idx));
        GamePageManager.gamePageInstance.PlayGeneralRandomSound();
		PlayParticle(socksPos.position);
		GamePageManager.gamePageInstance.STEP_4 = true;
		DressPageManager.Instance.CheckCompleteAll();
	}

	/// <summary>
	/// Reusing the file variable for the right sock is harmless because LoadTexture receives the
	/// string value at call time and the callbacks use literal slot names, not the variable.
	/// </summary>
	private void ChangeSocks(int idx)
	{
		recordId["socks"] = idx;

		// 左袜子
		string file = string.Format("dressup/socks_l/{0}.png", idx);
		StartCoroutine(LoadTexture(file, (tx) => {
            if (tx != null)
                UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "socks_l", "socks_l", unityArmature.armature.GetSlot("socks_l"), tx, new Material(Shader.Find("Sprites/Default")));
        }));

        // 右袜子
        file = string.Format("dressup/socks_r/{0}.png", idx);
		StartCoroutine(LoadTexture(file, (tx) => {
            if (tx != null)
                UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "socks_r", "socks_r", unityArmature.armature.GetSlot("socks_r"), tx, new Material(Shader.Find("Sprites/Default")));
		}));
	}


	/// <summary>
	/// Does nothing when no particle system is assigned, so the public handlers still work without
	/// one.
	/// </summary>
	private void PlayParticle(Vector3 pos)
	{
		if (select_particle)
		{
			select_particle.transform.position = pos;
			select_particle.Play();
		}
	}

	/// <summary>
	/// Null-checked because Awake may not find a "dress" child.
	/// </summary>
	private void ShowDress(bool visible)
	{
		if (dress)
			dress.gameObject.SetActive(visible);
	}
	/// <summary>
	/// Hides all eight hair parts first, so exactly one style is visible afterwards; an id outside
	/// 1 to 6 matches no case and leaves the head with no hair.
	/// </summary>
	private void ShowHair(int id,int colorIdx)
	{
		hair1.gameObject.SetActive(false);
		hair2.gameObject.SetActive(false);
		hair3_q.gameObject.SetActive(false);
		hair3_h.gameObject.SetActive(false);
		hair4.gameObject.SetActive(false);
		hair5_q.gameObject.SetActive(false);
		hair5_h.gameObject.SetActive(false);
		hair6.gameObject.SetActive(false);
		// Styles 3 and 5 are made of two parts, each with its own slot and file; their file names
		// have no underscore before the colour, e.g. id 3 with colour 2 loads
		// "HairPage/hair3_q/hair3_q2.png" and "HairPage/hair3_h/hair3_h2.png", while id 1 with
		// colour 2 loads "HairPage/hair1/hair1_2.png".
		switch (id)
		{
			case 1:
				{
					hair1.gameObject.SetActive(true);
                    string slotName = "hair1";	
                    string file = string.Format("HairPage/hair1/hair1_{0}.png", colorIdx);
                    StartCoroutine(LoadTexture(file, (tx) => {
                        if (tx != null)
                            UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName, slotName, unityArmature.armature.GetSlot(slotName), tx, new Material(Shader.Find("Sprites/Default")));
                    }));
				}
				break;
			case 2:
				{
					hair2.gameObject.SetActive(true);
                    string slotName = "hair2";
                    string file = string.Format("HairPage/hair2/hair2_{0}.png", colorIdx);
                    StartCoroutine(LoadTexture(file, (tx) => {
                        if (tx != null)
                            UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName, slotName, unityArmature.armature.GetSlot(slotName), tx, new Material(Shader.Find("Sprites/Default")));
                    }));
				}
				break;
			case 3:
				{
					hair3_q.gameObject.SetActive(true);
                    string slotName = "hair3_q";	
					string file = string.Format("HairPage/hair3_q/hair3_q{0}.png", colorIdx);
					StartCoroutine(LoadTexture(file, (tx) => {
                        if (tx != null)
                            UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName, slotName, unityArmature.armature.GetSlot(slotName), tx, new Material(Shader.Find("Sprites/Default")));
                    }));

					hair3_h.gameObject.SetActive(true);
                    string slotName1 = "hair3_h";	
					string file2 = string.Format("HairPage/hair3_h/hair3_h{0}.png", colorIdx);
					StartCoroutine(LoadTexture(file2, (tx) => {
                        if (tx != null)
                            UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName1, slotName1, unityArmature.armature.GetSlot(slotName1), tx, new Material(Shader.Find("Sprites/Default")));
					}));
				}
				break;
			case 4:
				{
					hair4.gameObject.SetActive(true);
                    string slotName = "hair4";	
					string file = string.Format("HairPage/hair4/hair4_{0}.png", colorIdx);
					StartCoroutine(LoadTexture(file, (tx) => {
                        if (tx != null)
                            UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName, slotName, unityArmature.armature.GetSlot(slotName), tx, new Material(Shader.Find("Sprites/Default")));
					}));
				}
				break;
			case 5:
				{
					hair5_q.gameObject.SetActive(true);
                    string slotName = "hair5_q";
                    string file = string.Format("HairPage/hair5_q/hair5_q{0}.png", colorIdx);
					StartCoroutine(LoadTexture(file, (tx) => {
                        if (tx != null)
                            UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName, slotName, unityArmature.armature.GetSlot(slotName), tx, new Material(Shader.Find("Sprites/Default")));
					}));

					hair5_h.gameObject.SetActive(true);
                    string slotName1 = "hair5_h";
					string file2 = string.Format("HairPage/hair5_h/hair5_h{0}.png", colorIdx);
					StartCoroutine(LoadTexture(file2, (tx) => {
                        if (tx != null)
                            UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName1, slotName1, unityArmature.armature.GetSlot(slotName1), tx, new Material(Shader.Find("Sprites/Default")));
					}));
				}
				break;
			case 6:
				{
					hair6.gameObject.SetActive(true);
                    string slotName = "hair6";
                    string file = string.Format("HairPage/hair6/hair6_{0}.png", colorIdx);
					StartCoroutine(LoadTexture(file, (tx) => {
                        if (tx != null)
                            UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName, slotName, unityArmature.armature.GetSlot(slotName), tx, new Material(Shader.Find("Sprites/Default")));
					}));
				}
				break;
		}
	}

    /// <summary>
    /// The second argument of the DragonBones Play call is the play count, so the move runs once;
    /// an id outside 0 to 5 throws IndexOutOfRangeException.
    /// </summary>
    public void PlaySkatingAnimation(int id)
    {
        string animationName = m_animationsName[id];

        unityArmature.animation.Play(animationName, 1);
    }

    /// <summary>
    /// Rebuilds the saved look; the dress object is hidden first so the separate clothing slots
    /// show.
    /// </summary>
    public void ShowDressup()
    {
        ShowDress(false);
        // With no saved style, style 1 is used; with a saved style but no colour, colour 1 is
        // used, e.g. hairstyle 5 alone gives ShowHair(5, 1).
        if (recordId.ContainsKey("hairstyle") && recordId["hairstyle"] > 0)
        {
            int colorIdx = 1;
            if (recordId.ContainsKey("haircolor") && recordId["haircolor"] > 0)
            {
                colorIdx = recordId["haircolor"];
            }
            ShowHair(recordId["hairstyle"], colorIdx);
        }
        else
        {
            ShowHair(1, 1);
        }
        // Eyes are only replaced when a value was saved; otherwise the armature keeps whatever
        // eyes it already shows.
        if (recordId.ContainsKey("eyes") && recordId["eyes"] > 0)
        {
            string slotName = "eyes";
            string file = string.Format("makeup/eyes/{0}.png", recordId["eyes"]);
            StartCoroutine(LoadTexture(file, (tx) => {
                if (tx != null)
                    UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName, slotName, unityArmature.armature.GetSlot(slotName), tx, new Material(Shader.Find("Sprites/Default")));
            }));
        }


        // Uses the default play count, unlike PlaySkatingAnimation which plays once.
        unityArmature.animation.Play("0_hu_xi");
        // A missing jacket or shoe entry leaves those slots untouched, whereas bottoms, socks and
        // headdress get explicit defaults below.
        if (recordId.ContainsKey("jacket") && recordId["jacket"] > 0)
        {
            ChangeJacket(recordId["jacket"]);
        }
        if (recordId.ContainsKey("pant") && recordId["pant"] > 0)
        {
            ChangePant(recordId["pant"]);
        }
        else
        {
            // Calling ChangePant for the default also writes recordId["pant"] = 9, so later
            // ShowDressup calls treat 9 as a saved choice.
            ChangePant(9);
        }
        if (recordId.ContainsKey("socks") && recordId["socks"] > 0)
        {
            ChangeSocks(recordId["socks"]);
        }
        else
        {
            // Cleared synchronously with the transparent sprite, with no texture load and no
            // recordId write.
            UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "socks_l", "socks_l", unityArmature.armature.GetSlot("socks_l"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));
            UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "socks_r", "socks_r", unityArmature.armature.GetSlot("socks_r"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));
        }
        if (recordId.ContainsKey("shoe") && recordId["shoe"] > 0)
        {
            ChangeShoes(recordId["shoe"]);
        }
        if (recordId.ContainsKey("headdress") && recordId["headdress"] > 0)
        {
            ChangeHeaddress(recordId["headdress"]);
        }
        else
        {
            UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "headdress", "headdress", unityArmature.armature.GetSlot("headdress"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));
        }

        // A copy of the stored makeup object is attached under the armature's "eyebrow" child;
        // nothing happens if either is missing.
        if (MakeupViewController.notdestroyMakeup != null)
        {
            Transform temp = Instantiate(MakeupViewController.notdestroyMakeup);
            Transform slot = unityArmature.transform.Find("eyebrow");
            if (temp != null && slot != null)
            {
                temp.gameObject.SetActive(true);
                temp.transform.SetParent(slot);
                temp.name = "makeup";
                temp.localScale = Vector3.one;
                // The offset places the copy on the face relative to the eyebrow child; it is
                // expressed in that parent's local space, so moving the eyebrow bone moves the
                // makeup with it.
                temp.localPosition = new Vector3(-0.296f, -2.105f);
                temp.localRotation = Quaternion.identity;

                //刷新选过的化妆品深度
                RenderTexturePainter[] array = temp.GetComponentsInChildren<RenderTexturePainter>(true);
                // Each painter's former sortingOrder is turned into a z offset before all are set
                // to 5, e.g. order 3 gives z = -0.003 - 0.0003 = -0.0033, so the relative depth of
                // the chosen items is kept in z.
                foreach (RenderTexturePainter rtp in array)
                {
                    rtp.transform.localPosition = new Vector3(rtp.transform.localPosition.x, rtp.transform.localPosition.y, -0.003f - rtp.sortingOrder * 0.0001f);
                    rtp.sortingOrder = 5;
                }

                //清空骨骼上图片
                UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "lip", "lip", unityArmature.armature.GetSlot("lip"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));
                UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "blush", "blush", unityArmature.armature.GetSlot("blush"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));
                UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "eyeshadow", "eyeshadow", unityArmature.armature.GetSlot("eyeshadow"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));
                UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "eyebrow", "eyebrow", unityArmature.armature.GetSlot("eyebrow"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));
                UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "eyeliner", "eyeliner", unityArmature.armature.GetSlot("eyeliner"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));
                UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "eyelash", "eyelash", unityArmature.armature.GetSlot("eyelash"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));
            }
        }
    }

    /// <summary>
    /// Fixed starting look: hair style 1 colour 1, the high shoes, and every clothing slot cleared;
    /// none of this writes recordId, so a later ShowDressup still uses the saved choices.
    /// </summary>
    public void ShowFirstDress()
    {
        ShowHair(1, 1);
        string slotName = "shoe_l";
        string file = "dressup/shoe_l/high_shoe_l.png";
        StartCoroutine(LoadTexture(file, (tx) => {
            if (tx != null)
                UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName, slotName, unityArmature.armature.GetSlot(slotName), tx, new Material(Shader.Find("Sprites/Default")));
        }));

        string file2 = "dressup/shoe_r/high_shoe_r.png";
        string slotName2 = "shoe_r";
        StartCoroutine(LoadTexture(file2, (tx) => {
            if (tx != null)
                UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, slotName2, slotName2, unityArmature.armature.GetSlot(slotName2), tx, new Material(Shader.Find("Sprites/Default")));
        }));

        // These slots are cleared at once, while the shoes wait for their texture callbacks.
        UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "socks_l", "socks_l", unityArmature.armature.GetSlot("socks_l"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));
        UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "socks_r", "socks_r", unityArmature.armature.GetSlot("socks_r"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));

        UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "bottoms", "bottoms", unityArmature.armature.GetSlot("bottoms"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));
        UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "bottoms9_r", "bottoms9_r", unityArmature.armature.GetSlot("bottoms9_r"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));
        UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "bottoms_dress", "bottoms_dress", unityArmature.armature.GetSlot("bottoms_dress"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));


        UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "jacket_l", "jacket_l", unityArmature.armature.GetSlot("jacket_l"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));
        UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "jacket_r", "jacket_r", unityArmature.armature.GetSlot("jacket_r"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));
        UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "jacket0", "jacket0", unityArmature.armature.GetSlot("jacket0"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));

        UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "headdress", "headdress", unityArmature.armature.GetSlot("headdress"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));

        // A different idle animation from the one ShowDressup plays.
        unityArmature.animation.Play("dress_hu_xi");
    }

    /// <summary>
    /// Fixed practice outfit; it goes through the private Change methods, so recordId gets jacket 3
    /// and pant 9, and no sound, particle or step flag is triggered.
    /// </summary>
    public void ChangePracticeCloth()
    {
        ShowDress(false);
        ChangeJacket(3);
        ChangePant(9);
    }

    /// <summary>
    /// Records shoe 6 in recordId and blanks both sock slots without changing the saved socks
    /// entry.
    /// </summary>
    public void ChangePracticeShoes()
    {
        ChangeShoes(6);
        UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "socks_l", "socks_l", unityArmature.armature.GetSlot("socks_l"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));
        UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "socks_r", "socks_r", unityArmature.armature.GetSlot("socks_r"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));
    }

    /// <summary>
    /// Shows hair style 3 colour 1 and hides the headdress image; neither the hairstyle nor the
    /// headdress entry in recordId is changed.
    /// </summary>
    public void ChangePracticeHair()
    {
        ShowHair(3, 1);
        UnityFactory.factory.ReplaceSlotDisplay("4005girl_dh_backup", armatureName, "headdress", "headdress", unityArmature.armature.GetSlot("headdress"), transparentSprite.texture, new Material(Shader.Find("Sprites/Default")));
    }
}
