/*
 * Keeps game progress and unlock state in PlayerPrefs behind a lazily created singleton. The
 * full_version flag unlocks everything, while all_content and all_level each unlock their own
 * group of icons and tools; both of those together with ad removal also count as full version.
 * Timed unlocks store DateTime.Now.Ticks as a string under a caller-chosen key and stay open for
 * 24 hours after saving. Every setter calls PlayerPrefs.Save right after writing.
 */
using System;
using UnityEngine;

public class UnlockManager 
{ 
    public const string Level1 = "Level1";
    public const string Level2 = "Level2";
    public const string Level3 = "Level3";
    public const string Level4 = "Level4";
    public const string Level5 = "Level5";
    public const string Level6 = "Level6";
    public const string Level7 = "Level7";

    /// <summary>
    /// Static, so it can be read before the instance exists. Init loads it with a default of 1 and
    /// SaveCurrentlv writes it back, so changes made between those calls are lost unless saved.
    /// </summary>
    public static int currentLv = 1;//当前关卡
    private static UnlockManager m_instance;
    public static UnlockManager instance
    {
        get{
            // Created on first access; nothing else in the class assigns m_instance.
            if( m_instance == null )
            {
                m_instance = new UnlockManager();
            }
            return m_instance;
        }
    }

    public void Init()
    {
        currentLv = PlayerPrefs.GetInt("CurrentLv", 1);

    }

    public void SaveCurrentlv()
    {
        PlayerPrefs.SetInt("CurrentLv", currentLv);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 获取地图等级解锁
    /// </summary>
    /// <returns></returns>
    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt("UnlockMapLevel", 1);
    }

    /// <summary>
    /// 保存地图等级解锁
    /// </summary>
    /// <returns></returns>
    public void SetMapLevel(int value)
    {
        // Only raises the stored level: with 3 stored, 2 is ignored and 5 is written.
        if(GetUnlockMapLevel() < value)
        {
            PlayerPrefs.SetInt("UnlockMapLevel", value);
            PlayerPrefs.Save();
        }   
    }

    /// <summary>
    /// 重置key
    /// </summary>
    /// <returns></returns>
    public void ResetMapLevel()
    {
        // Resets the static field as well as both keys, so memory and storage agree.
        currentLv = 1;
        PlayerPrefs.SetInt("UnlockMapLevel", 1);
        PlayerPrefs.SetInt("CurrentLv", currentLv);
        PlayerPrefs.Save();
    }

    public static string full_version = "full_version";
    /// <summary>
    /// 获取解锁的全局状态
    /// </summary>
    /// <returns></returns>
    public bool GetUnlockFullVersion()
    {
        if(PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        // The second path needs all three: both purchase flags and ad removal reported by
        // PluginManager.
        if(PlayerPrefs.GetInt(all_content, 0) == 1 && PlayerPrefs.GetInt(all_level, 0) == 1 && PluginManager.Instance.IsAdRemovedByIAP)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 保存解锁的全局状态
    /// </summary>
    /// <returns></returns>
    public void SaveUnlockFullVersion()
    {
        PlayerPrefs.SetInt(full_version, 1);
        PlayerPrefs.Save();
    }

    public static string all_content = "all_content";
    /// <summary>
    /// 获取解锁的全局状态
    /// </summary>
    /// <returns></returns>
    public bool GetUnlockAllContent()
    {
        if(PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        if(PlayerPrefs.GetInt(all_content, 0) == 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 保存解锁的全局状态
    /// </summary>
    /// <returns></returns>
    public void SaveUnlockAllContent()
    {
        PlayerPrefs.SetInt(all_content, 1);
        PlayerPrefs.Save();
    }

    public static string all_level = "all_level";
    /// <summary>
    /// 获取解锁的全局状态
    /// </summary>
    /// <returns></returns>
    public bool GetUnlockAllLevel()
    {
        if(PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        if(PlayerPrefs.GetInt(all_level, 0) == 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 保存解锁的全局状态
    /// </summary>
    /// <returns></returns>
    public void SaveUnlockAllLevel()
    {
        PlayerPrefs.SetInt(all_level, 1);
        PlayerPrefs.Save();
    }


    public static string no_ads = "no_ads";

    /// <summary>
    /// 大场景地图解锁保存
    /// </summary>
    public bool GetMapSceneUnlockStatus(string id)
    {
        if(GetUnlockFullVersion())
        {
            return true;
        }

        if(GetUnlockAllLevel())
        {
            return true;
        }

        // Ticks are 100 ns, so multiplying by 1e-7 gives seconds and dividing by 3600 gives hours.
        // A gap of 3.6e11 ticks is 10 hours and stays unlocked, while 8.64e11 ticks reaches 24 and
        // locks again. long.Parse throws if the key holds text that is not a tick count.
        if(PlayerPrefs.HasKey(id))
        {
            long lastTicks = long.Parse(PlayerPrefs.GetString(id));
            //Ticks差值相对于小时
            float hours = (DateTime.Now.Ticks - lastTicks)*1e-7f/(3600);
            if(hours < 24)
            {
                return true;
            }
        }     
        return false;
    }

    public void SaveMapSceneUnlocked(string id)
    {
        // Overwrites any earlier timestamp, so saving again restarts the 24-hour window. The id is
        // a raw PlayerPrefs key and shares its namespace with this class's fixed keys.
        PlayerPrefs.SetString(id, DateTime.Now.Ticks.ToString());
        PlayerPrefs.Save();
    }



    //道具解锁相关 侧边栏
    public bool GetSideIconUnlockStatus(ToolIconButton icon)
    {
        // Checks run from broadest to narrowest: full version, then the purchase group matching
        // the icon's iapShopType, then a timed unlock, which counts only for Video lock types with
        // a non-empty id.
        if(PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }

        if(icon.iapShopType == IapPopUp.IapShopType.Full_Decora && PlayerPrefs.GetInt(all_content, 0) == 1)
        {
            return true;
        }
        if(icon.iapShopType == IapPopUp.IapShopType.Full_Level && PlayerPrefs.GetInt(all_level, 0) == 1)
        {
            return true;
        }
        if(icon.lockType == ToolIconButton.LockType.Video && !string.IsNullOrEmpty(icon.id) && PlayerPrefs.HasKey(icon.id))
        {
            long lastTicks = long.Parse(PlayerPrefs.GetString(icon.id));
            //Ticks差值相对于小时
            float hours = (DateTime.Now.Ticks - lastTicks)*1e-7f/(3600);
            if(hours < 24)
            {
                return true;
            }
        }     
        return false;
    }

    public void SaveSideIconUnlock(ToolIconButton icon)
    {
        // An empty id is skipped, so such an icon can be unlocked only through purchase flags.
        if(!string.IsNullOrEmpty(icon.id))
        {
            PlayerPrefs.SetString(icon.id, DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }

    public void SaveById(string id)
    {
        // Writes the same tick timestamp as the other save methods for an arbitrary key, so
        // GetMapSceneUnlockStatus and the icon and tool checks can read it back.
        if(!string.IsNullOrEmpty(id))
        {
            PlayerPrefs.SetString(id, DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }




    //道具解锁相关  道具
    /// <summary>
    /// 小道具节点解锁
    /// </summary>
    public bool GetToolUnlockStatus(BaseTool icon)
    {
        // Same order as the side icon check but for BaseTool, with the level purchase tested
        // before the content purchase; both return true, so the order does not change the result.
        if(PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        if(icon.iapShopType == IapPopUp.IapShopType.Full_Level && PlayerPrefs.GetInt(all_level, 0) == 1)
        {
            return true;
        }
        if(icon.iapShopType == IapPopUp.IapShopType.Full_Decora && PlayerPrefs.GetInt(all_content, 0) == 1)
        {
            return true;
        }
        if(icon.lockType == BaseTool.LockType.Video && !string.IsNullOrEmpty(icon.id) && PlayerPrefs.HasKey(icon.id))
        {
            long lastTicks = long.Parse(PlayerPrefs.GetString(icon.id));
            //Ticks差值相对于小时
            float hours = (DateTime.Now.Ticks - lastTicks)*1e-7f/(3600);
            if(hours < 24)
            {
                return true;
            }
        }     
        return false;
    }

    /// <summary>
    /// 保存小道具节点解锁
    /// </summary>
    public void SaveToolUnlock(BaseTool icon)
    {
        if(!string.IsNullOrEmpty(icon.id))
        {
            PlayerPrefs.SetString(icon.id, DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }

    public void SaveRateused()
    {
        PlayerPrefs.SetInt("rate_us", 1);
        PlayerPrefs.Save();
    }

    public bool GetRateused()
    {
        // Any stored value other than 1 reads as false.
        return PlayerPrefs.GetInt("rate_us", 0) == 1 ? true : false;
    }

    /// <summary>
    /// 保存关卡完成计数
    /// </summary>
    public void SaveLvCompleteCount()
    {
        // Read-then-increment: the count grows by one per call from a default of 0.
        PlayerPrefs.SetInt("lv_complete_count", GetLvCompleteCount() + 1);
        PlayerPrefs.Save();
    }

    public void ResetLvCompleteCount()
    {
        PlayerPrefs.SetInt("lv_complete_count", 0);
        PlayerPrefs.Save();
    }

    public int GetLvCompleteCount()
    {
        return PlayerPrefs.GetInt("lv_complete_count", 0);
    }
}
