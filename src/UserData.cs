/*
 * Singleton that holds the player's profile and ship state and moves it between memory,
 * PlayerPrefs and a PNG file for the avatar. DoAwake loads everything from PlayerPrefs, or from
 * the in-memory per-object human lists once SaveSession has filled them. Setters pass changes on:
 * the dream name posts OnNameDreamChanged, tank levels are clamped and refresh the ship's power,
 * and Sound drives the master volume. When the app loses focus it schedules a repeating local
 * notification at most about once a day, and pause or quit saves the user and humans when both
 * names are set.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using GarvotoLibrary;
using UnityEngine.UI;
using System.Globalization;
using WyrmTale;
using RENDATIA;

public class UserData : GlobalSingletonBehaviour<UserData>
{
    /// <summary>
    /// Set by CheckFirstLaunch; WaitLoad holds push checks until it is true.
    /// </summary>
    private bool inited;

    private string nameDream;
    private string nameUser;
    private AvatarData avatar;

    private float countFuel;
    private float countO2;

    private long ticks;
    private long ticksRefresh;

    private string pushMessage;
    private string pushTitle;

    /// <summary>
    /// Empty means no PlayFab account exists yet; LoadScreenManager registers one in that case.
    /// </summary>
    private string playFabUsername = string.Empty;

    private int maxCountNewDreams;

    private bool sound;
    private bool push;

    private bool firstLaunch;

    private bool displayDreamIsOn = true;

    
    /// <summary>
    /// Fixed file in persistent storage that SaveUser writes and AvatarData.sprite reads.
    /// </summary>
    public static string PATH_AVATAR
    {
        get
        {
            return Application.persistentDataPath + "/avatar.png";
        }
    }
    public string NameDream
    {
        get
        {
            return nameDream;
        }
        // Observers receive the new name in the notification data. The field is assigned
        // afterwards, so reading NameDream inside a handler still gives the old value.
        set
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "OnNameDreamChanged", value);
            nameDream = value;
        }
    }
    public string NameUser
    {
        get
        {
            return nameUser;
        }
        set
        {
            nameUser = value;
        }
    }
    public AvatarData Avatar
    {
        get
        {
            return avatar;
        }
        set
        {
            avatar = value;
        }
    }
    public float CountFuel
    {
        get
        {
            return countFuel;
        }
        set
        {
            // Clamped to 0..100 before the ship's power is refreshed if its controller exists. For
            // example, 120 becomes 100 and -5 becomes 0.
            countFuel = Mathf.Clamp(value, 0f, 100f);

            if (FireShipController.Inited)
                FireShipController.I.UpdatePower();
        }
    }
    public float CountO2
    {
        get
        {
            return countO2;
        }
        set
        {
            countO2 = Mathf.Clamp(value, 0f, 100f);
            if (FireShipController.Inited)
                FireShipController.I.UpdatePower();
        }
    }
    /// <summary>
    /// Lowest and highest of the two tanks; PushChecker uses the highest to time the notification.
    /// </summary>
    public float MinimumTankValue
    {
        get
        {
            return Mathf.Min(CountFuel, CountO2);
        }
    }
    public float MaximumTankValue
    {
        get
        {
            return Mathf.Max(CountFuel, CountO2);
        }
    }
    public long Ticks
    {
        get
        {
            return ticks;
        }
        set
        {
            ticks = value;
        }
    }
    public long TicksRefresh
    {
        get
        {
            return ticksRefresh;
        }
        set
        {
            ticksRefresh = value;
        }
    }
    public DateTime LastPushTime
    {
        get;
        set;
    }
    public int CountPushes
    {
        get;
        set;
    }
    public bool LimitUnclocked
    {
        get;
        set;
    }
    public int CountChangesDreams
    {
        get;
        set;
    }
    public string ColorShipHex
    {
        get;
        set;
    }
    /// <summary>
    /// Parsed from ColorShipHex on each read, so that string must hold at least six hex digits.
    /// </summary>
    public Color ColorShip
    {
        get
        {
            return HexToColor(ColorShipHex);
        }
    }
    public string PlayFabUsername
    {
        get { return playFabUsername; }
        set { playFabUsername = value; }
    }
    public int MaxCountNewDreams
    {
        get { return maxCountNewDreams; }
        set { maxCountNewDreams = value; }
    }
    public bool Sound
    {
        get { return sound; }
        set
        {
            sound = value;
            // Sound is all or nothing: true sets the master volume to 1, false sets it to 0.
            AudioManager.I.MasterVolume = value ? 1 : 0;
        }
    }
    public bool Push
    {
        get { return push; }
        set { push = value; }
    }
    public bool FirstLaunch
    {
        get { return firstLaunch; }
        set { firstLaunch = value; }
    }
    public bool DisplayDreamIsOn
    {
        get { return displayDreamIsOn; }
        set { displayDreamIsOn = value; }
    }

    /// <summary>
    /// Writes RRGGBB in uppercase and drops alpha. For example, Color32(239, 236, 238) gives
    /// EFECEE.
    /// </summary>
    public static string ColorToHex(Color32 color)
    {
        string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
        return hex;
    }
    /// <summary>
    /// Reads the first six characters as RRGGBB and always returns full opacity, the reverse of
    /// ColorToHex.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
       
        return new Color32(r, g, b, 255);
    }

    /// <summary>
    /// Humans is only assigned by SaveSession, so the first call after launch reads PlayerPrefs.
    /// Later calls restore the in-memory session unless dontLoadSession forces PlayerPrefs.
    /// </summary>
    public void LoadAll(bool dontLoadSession = false)
    {
        if (CanLoadSession() && !dontLoadSession)
        {
            LoadSession();
        }
        else
        {
            LoadUser();
            LoadHumans();
        }
    }
    /// <summary>
    /// saveSession first copies the live save objects into memory; PlayerPrefs is written either
    /// way.
    /// </summary>
    public void SaveAll(bool saveSession = true)
    {
        if (saveSession)
            SaveSession();
        
        SaveUser();
        SaveHumans();
    }

    private bool CanLoadSession()
    {
        if (Humans == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Localized push texts are fetched first. LoadAll must run before CheckFirstLaunch because it
    /// sets FirstLaunch from PlayerPrefs.
    /// </summary>
    public override void DoAwake()
    {
        pushMessage = RENDATIA_LocalizationManager.I.GetLocalizedString("push_msg_non_activity");
        pushTitle = RENDATIA_LocalizationManager.I.GetLocalizedString("lbl_dreamfly");

        LoadAll();
        CheckFirstLaunch();
        CheckLimitAndroid();
    }
    private void CheckLimitAndroid()
    {
        // Only grants the unlock; if there is no purchase, the loaded value is left unchanged.
        if (PurchasingManager.I.ProductPurchasedAndroid(PurchasingManager.inappDreamsId))
        {
            LimitUnclocked = true;
        }
    }
    private void OnLevelWasLoaded(int level)
    {
        CheckFirstLaunch();
    }
    /// <summary>
    /// On the first launch, all scheduled local notifications are cancelled once and the flag is
    /// cleared. This also runs after each scene load, and it marks the data ready either way.
    /// </summary>
    private void CheckFirstLaunch()
    {
        if (FirstLaunch)
        {
            UIConsole.I.AddRecord("Пуши удалены (Первый запуск)");
            AndroidNotificationManager.Instance.CancelAllLocalNotifications();
            FirstLaunch = false;
        }
        inited = true;
    }


    public float ExtraFireTime;
    public float ExtreSoundTime;
    public bool InteractionHuman;

    /// <summary>
    /// Pushes tank levels into the tank controller, then gives each save object the human list
    /// saved at its index. Objects past the end of the saved array are left alone.
    /// </summary>
    public void LoadSession()
    {
        ShipTanksController.I.SetFuelValue(CountFuel);
        ShipTanksController.I.SetO2Value(CountO2);

        MonoBehaviour[] objects = ShipScreenInit.I.SaveObjects;
        if (objects == null) return;
        if (Humans == null) return;
        for (int i = 0, count = objects.Length; i < count; i++)
        {
            if (i < Humans.Length)
                (objects[i] as ISaveObject).ReCreate(Humans[i]);
        }
    }
    public void SaveSession()
    {
        MonoBehaviour[] objects = ShipScreenInit.I.SaveObjects;
        if (objects == null) return;
        int count = objects.Length;
        // The array is rebuilt to match the current object count; slots for null objects stay
        // null.
        Humans = new List<Human>[count];
        for (int i = 0; i < count; i++)
        {
            if (objects[i] != null)
                Humans[i] = (List<Human>)(objects[i] as ISaveObject).GetData();
        }
    }
  
    private List<Human>[] Humans;

    /// <summary>
    /// True when both names exist in memory or, failing that, both are stored non-empty in
    /// PlayerPrefs.
    /// </summary>
    public bool HasUserData()
    {
        if (!string.IsNullOrEmpty(NameUser) && !string.IsNullOrEmpty(NameDream))
            return true;
        if (PlayerPrefs.HasKey("NameDream") && PlayerPrefs.HasKey("NameUser") && !string.IsNullOrEmpty(PlayerPrefs.GetString("NameDream")) && !string.IsNullOrEmpty(PlayerPrefs.GetString("NameUser")))
            return true;
        return false;
    }
    /// <summary>
    /// Each missing key falls back to a default: empty names, no avatar, 15 fuel and 15 O2, the
    /// current time for both tick values, a locked limit, the default ship colour, an empty PlayFab
    /// name, and sound, pushes, first launch and dream display all turned on.
    /// </summary>
    public void LoadUser()
    {
        if (PlayerPrefs.HasKey("NameDream"))
            NameDream = PlayerPrefs.GetString("NameDream");
        else NameDream = string.Empty;
        if (PlayerPrefs.HasKey("NameUser"))
            NameUser = PlayerPrefs.GetString("NameUser");
        else NameUser = string.Empty;

        // AvatarHeigth matches the key SaveUser writes; the image itself is read later by
        // AvatarData.sprite.
        if (PlayerPrefs.HasKey("AvatarWidth") && PlayerPrefs.HasKey("AvatarHeigth"))
            Avatar = new AvatarData(PlayerPrefs.GetInt("AvatarWidth"), PlayerPrefs.GetInt("AvatarHeigth"));
        else Avatar = null;

        if (PlayerPrefs.HasKey("CountFuel"))
        {
            CountFuel = PlayerPrefs.GetFloat("CountFuel");
            // The tank controller is updated only when it has been initialized.
            if (ShipTanksController.Inited)
                ShipTanksController.I.SetFuelValue(CountFuel);
        }
        else CountFuel = 15;
        if (PlayerPrefs.HasKey("CountO2"))
        {
            CountO2 = PlayerPrefs.GetFloat("CountO2");
            if (ShipTanksController.Inited)
                ShipTanksController.I.SetO2Value(CountO2);
        }
        else CountO2 = 15;

        // Tick values are stored as strings because PlayerPrefs has no long type.
        if (PlayerPrefs.HasKey("Ticks"))
            Ticks = Convert.ToInt64(PlayerPrefs.GetString("Ticks"));
        else Ticks = DateTime.Now.Ticks;

        if (PlayerPrefs.HasKey("TicksRefresh"))
            TicksRefresh = Convert.ToInt64(PlayerPrefs.GetString("TicksRefresh"));
        else TicksRefresh = DateTime.Now.Ticks;

        if (PlayerPrefs.HasKey("CountCreatedDreams"))
            CountChangesDreams = PlayerPrefs.GetInt("CountCreatedDreams");
        else CountChangesDreams = 0;
       

        // Stored with bool.ToString, so the text is True or False.
        if (PlayerPrefs.HasKey("LimitUnlocked"))
            LimitUnclocked = Convert.ToBoolean(PlayerPrefs.GetString("LimitUnlocked"));
        else LimitUnclocked = false;

        if (PlayerPrefs.HasKey("ColorShip"))
            ColorShipHex = PlayerPrefs.GetString("ColorShip");
        else ColorShipHex = ColorToHex(new Color32(239, 236, 238, 255));

        // Without the key, LastPushTime keeps its current value. On the first load that is default
        // DateTime, which lets the first push check pass.
        if (PlayerPrefs.HasKey("LastPushTime"))
            LastPushTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("LastPushTime")));

        if (PlayerPrefs.HasKey("CountPushes"))
            CountPushes = PlayerPrefs.GetInt("CountPushes");

        if (PlayerPrefs.HasKey("PlayFabUsername"))
            PlayFabUsername = PlayerPrefs.GetString("PlayFabUsername");
        else PlayFabUsername = string.Empty;

        if (PlayerPrefs.HasKey("Sound"))
            Sound = PlayerPrefs.GetInt("Sound").Equals(1);
        else Sound = true;

        if (PlayerPrefs.HasKey("Push"))
            Push = PlayerPrefs.GetInt("Push").Equals(1);
        else Push = true;

        if (PlayerPrefs.HasKey("FirstLaunch"))
            FirstLaunch = PlayerPrefs.GetInt("FirstLaunch").Equals(1);
        else FirstLaunch = true;

        if (PlayerPrefs.HasKey("DisplayDreamIsOn"))
            DisplayDreamIsOn = PlayerPrefs.GetInt("DisplayDreamIsOn").Equals(1);
        else DisplayDreamIsOn = true;
     }

    public void SaveUser()
    {
        PlayerPrefs.SetFloat("CountFuel", CountFuel);
        PlayerPrefs.SetFloat("CountO2", CountO2);

        PlayerPrefs.SetString("NameDream", NameDream);
        PlayerPrefs.SetString("NameUser", NameUser);
        if (Avatar != null && Avatar.sprite != null)
        {
            PlayerPrefs.SetInt("AvatarWidth", Avatar.sprite.texture.width);
            PlayerPrefs.SetInt("AvatarHeigth", Avatar.sprite.texture.height);
            // The avatar is written only when a sprite can be produced. Its texture size is stored
            // so LoadUser can rebuild AvatarData.
            File.WriteAllBytes(PATH_AVATAR, Avatar.sprite.texture.EncodeToPNG());
        }
        PlayerPrefs.SetString("Ticks", Ticks.ToString());
        PlayerPrefs.SetString("TicksRefresh", TicksRefresh.ToString());

        // ToBinary keeps the DateTime kind, which DateTime.FromBinary in LoadUser restores.
        PlayerPrefs.SetString("LastPushTime", LastPushTime.ToBinary().ToString());
        PlayerPrefs.SetInt("CountPushes", CountPushes);

        PlayerPrefs.SetString("LimitUnlocked", LimitUnclocked.ToString());

        PlayerPrefs.SetInt("CountCreatedDreams", CountChangesDreams);

        PlayerPrefs.SetString("ColorShip", ColorShipHex);

        PlayerPrefs.SetString("PlayFabUsername", PlayFabUsername);

        PlayerPrefs.SetInt("Sound", Sound ? 1 : 0);
        PlayerPrefs.SetInt("Push", Push ? 1 : 0);
        PlayerPrefs.SetInt("FirstLaunch", FirstLaunch ? 1 : 0);
        PlayerPrefs.SetInt("DisplayDreamIsOn", DisplayDreamIsOn ? 1 : 0);
    }
    /// <summary>
    /// These two methods save or reload only the tick values, with the same keys and fallbacks as
    /// SaveUser and LoadUser.
    /// </summary>
    public void SaveTicks()
    {
        PlayerPrefs.SetString("Ticks", Ticks.ToString());
        PlayerPrefs.SetString("TicksRefresh", TicksRefresh.ToString());
    }
    public void LoadTicks()
    {
        if (PlayerPrefs.HasKey("Ticks"))
            Ticks = Convert.ToInt64(PlayerPrefs.GetString("Ticks"));
        else Ticks = DateTime.Now.Ticks;

        if (PlayerPrefs.HasKey("TicksRefresh"))
            TicksRefresh = Convert.ToInt64(PlayerPrefs.GetString("TicksRefresh"));
        else TicksRefresh = DateTime.Now.Ticks;
    }
    /// <summary>
    /// Each HumanFigure's GameObject name is its PlayerPrefs key, holding JSON of the form
    /// {humans:[{name:...}]}. A figure without a key is recreated with null; otherwise it gets one
    /// Human per stored name.
    /// </summary>
    public void LoadHumans()
    {
        JSON value = new JSON();
        JSON[] array;
        int i, cnt;

        HumanFigure[] figures = Overseer.I.Humans;
        if (figures == null) return;

        for (int j = figures.Length, k = 0; k < j; k++)
        {
            if (!PlayerPrefs.HasKey(figures[k].gameObject.name))
            {
                figures[k].ReCreate(null);
                continue;
            }

            List<Human> humans = new List<Human>();

            value.serialized = PlayerPrefs.GetString(figures[k].gameObject.name);

            array = value.ToArray<JSON>("humans");
            cnt = array.Length;
            for (i = 0; i < cnt; i++)
            {
                humans.Add(new Human(array[i].ToString("name")));
            }

            figures[k].ReCreate(humans);
        }
    }
    public void SaveHumans()
    {
        JSON value = new JSON();
        List<JSON> listHumans = new List<JSON>();
        JSON json;
        int i, count;

        HumanFigure[] figures = Overseer.I.Humans;
        if (figures == null) return;

        for (int j = figures.Length, k = 0; k < j; k++)
        {
            // One JSON object and one list are reused across figures; the list is cleared so each
            // figure's entry holds only its own humans.
            listHumans.Clear();
            count = figures[k].Humans.Count;
            for (i = 0; i < count; i++)
            {
                json = new JSON();
                json["name"] = figures[k].Humans[i].Name;
                
                listHumans.Add(json);
            }

            value["humans"] = listHumans;

            PlayerPrefs.SetString(figures[k].gameObject.name, value.serialized);
        }
    }

  
    /// <summary>
    /// Focus changes can arrive before CheckFirstLaunch has set inited, so the check waits one
    /// frame at a time.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        StartCoroutine(WaitLoad(focus));
    }
    private IEnumerator WaitLoad(bool focus)
    {
        while (!inited)
        {
            yield return null;
        }
        PushChecker(focus);
    }
    private void PushChecker(bool focus)
    {
        // Only losing focus schedules a notification, and only while pushes are enabled.
        if (focus)
            return;

        if (!Push)
            return;
        
        // Skips when now and LastPushTime are less than 24 whole hours apart. LastPushTime holds
        // the scheduled time, so a push set 12 hours ahead blocks another one until about 36 hours
        // after it was scheduled.
        if (Mathf.Abs(Convert.ToInt32(TimeSpan.FromTicks(DateTime.Now.Ticks).TotalHours - Convert.ToInt32(TimeSpan.FromTicks(LastPushTime.Ticks).TotalHours))) < 24)
            return;

        // The delay is the larger tank level divided by 8, rounded to whole hours with halves
        // going to even: 100 gives 12 hours and 15 gives 2.
        DateTime dt = DateTime.Now.AddHours(Mathf.RoundToInt(MaximumTankValue / 8));
        DateTime utcDt = DateTime.UtcNow.AddHours(Mathf.RoundToInt(MaximumTankValue / 8));

        // Notifications already scheduled are cancelled, so the new one replaces them.
        AndroidNotificationManager.Instance.CancelAllLocalNotifications();

        // Delay in seconds; for example, 12 hours gives 43200.
        int delay = Mathf.Abs(Convert.ToInt32(TimeSpan.FromTicks(utcDt.Ticks).TotalSeconds - TimeSpan.FromTicks(DateTime.UtcNow.Ticks).TotalSeconds));

        AndroidNotificationBuilder builder = new AndroidNotificationBuilder(SA.Common.Util.IdFactory.NextId, pushTitle, pushMessage, delay);

        builder.SetRepeating(true);
        DateTime now = DateTime.Now;
        // Repeats every day: one day later minus now is 86400 seconds.
        TimeSpan curTime = now.AddDays(1) - now;
        builder.SetRepeatDelay((int)curTime.TotalSeconds);
        
        AndroidNotificationManager.Instance.ScheduleLocalNotification(builder);

        // Stores the local fire time for the 24-hour check, then saves without a session copy if
        // both names are set.
        LastPushTime = dt;
        Save();
    }
   
    private void OnApplicationPause()
    {
        Save();
    }
    private void OnApplicationQuit()
    {
        Save();
    }

    private void Save()
    {
        // Nothing is written until both names exist, and the session copy is skipped.
        if (!string.IsNullOrEmpty(NameDream) && !string.IsNullOrEmpty(NameUser))
            SaveAll(false);
    }
}
/// <summary>
/// Holds the avatar size and a sprite loaded lazily from PATH_AVATAR and cached. Width and height
/// only size the texture before the loaded PNG resizes it.
/// </summary>
public class AvatarData
{
    public int width;
    public int height;

    private Sprite cacheSprite;

    public AvatarData(int width, int height)
    {
        this.width = width;
        this.height = height;
    }

    public Sprite sprite
    {
        get
        {
            if (cacheSprite != null)
                return cacheSprite;
            // With no file the getter returns null and tries again on the next read.
            if (!File.Exists(UserData.PATH_AVATAR))
                return null;
            Texture2D texture = new Texture2D(width, height);
            texture.LoadImage(File.ReadAllBytes(UserData.PATH_AVATAR));
            // The pivot is the bottom-left corner and the rect covers the whole loaded image.
            cacheSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            return cacheSprite;
        }
        set
        {
            cacheSprite = value;
        }
    }
}
