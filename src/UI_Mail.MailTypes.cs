/*
 * Supplies the mail page's data structs, list-item view wrappers, button handlers, test data and
 * server coroutines. The static handlers reach the live page through MonoSingleton<UI_Mail>.Inst
 * and either open a page or hide the whole UI. TextMail and PackageMail hold mail data, while
 * MailObject and PackageObject cache a list item's child widgets once and then toggle them.
 * UpdateDataFromServer asks for mail contents, waits on the shared GFunction.IsWaitServer flag,
 * and then requests character info only when the stored mail count still differs from the mailbox
 * size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// UI 메일함 페이지.
/// </summary>
public partial class UI_Mail : UISingleton<UI_Mail> {
    /// <summary>
    /// Fills GData with random test mails. Random.Range(0, 21) on ints excludes 21, so mailCount
    /// runs from 5 to 25; for example, a roll of 7 gives 12 mails. That range always fits the byte
    /// conversion below.
    /// </summary>
    private void InitializeTestInfo() {
        int mailCount = UnityEngine.Random.Range(0, 21) + 5;

        for (int i = 0; i < mailCount; i++) {
            TTextMail testMail = new TTextMail(true);
            testMail.titleText = i.ToString() + "_test_title";
            testMail.descText = "test_desc_" + i.ToString();
            // Moves each mail's time forward by 45 years and 9 months, then by up to 13 days, 23
            // hours and 59 minutes at random, so the sort below has varied times to order.
            testMail.time = testMail.time.AddYears(45).AddMonths(9)
                .AddDays(UnityEngine.Random.Range(0, 14))
                .AddHours(UnityEngine.Random.Range(0, 24))
                .AddMinutes(UnityEngine.Random.Range(0, 60));
            // Appends to whatever the mailbox already holds; nothing is cleared first.
            GData.PlayerMailBox.Add(testMail);
        }

        GData.PlayerMailCount = Convert.ToByte(mailCount);
        // Every generated mail starts unread, so the unread count copies the total just stored.
        GData.PlayerUnreadMailCount = GData.PlayerMailCount;
        // Sorts once after every mail is added rather than on each insert.
        GData.SortMailByTime();
    }

    
    #region button evt.

    /// <summary>
    /// Showing a text mail and showing a package (below) both open the same content page.
    /// </summary>
    private static void OnClickShowMailContent() {
        MonoSingleton<UI_Mail>.Inst.OpenWithMailContentPage();
    }

    /// <summary>
    /// Close handlers hide the page with Show(false) rather than destroying it.
    /// </summary>
    private static void OnClickCloseMail() {
        MonoSingleton<UI_Mail>.Inst.Show(false);
    }

    private static void OnClickShowPackageContent() {
        MonoSingleton<UI_Mail>.Inst.OpenWithMailContentPage();
    }

    private static void OnClickClosePackage() {
        MonoSingleton<UI_Mail>.Inst.Show(false);
    }

    private static void OnClickWriteOpen() {
        MonoSingleton<UI_Mail>.Inst.OpenWithMailWritePage();
    }

    private static void OnClickWriteClose() {
        MonoSingleton<UI_Mail>.Inst.Show(false);
    }

    /// <summary>
    /// An instance method, because it hands this page's OnSelectReceiverCallback to the friend UI
    /// opened on its friend-list page.
    /// </summary>
    private void OnClickIconSender() {
        MonoSingleton<UI_Friend>.Inst.OpenFriend(UI_Friend.EFriendPage.FRIEND_LIST, OnSelectReceiverCallback);
    }

    /// <summary>
    /// Unlike the mail close handlers, this destroys the friend UI instead of hiding it.
    /// </summary>
    private static void OnClickRecvClose() {
        UISingleton<UI_Friend>.CloseAndDestroy();
    }

    private static void OnClickWriteSend() {
        MonoSingleton<UI_Mail>.Inst.OpenWithMailWritePage();
    }

    private static void OnClickWriteRecvTr() {
        MonoSingleton<UI_Mail>.Inst.Show(false);
    }

    #endregion button evt.

    #region type data.

    /// <summary>
    /// Plain data for one text mail. The bool constructor argument is never read; it only gives a
    /// way to set defaults, since a C# struct cannot define its own parameterless constructor.
    /// </summary>
    public struct TextMail {
        public int sourceId;
        public int sourceCharId;
        public int sourceCharLv;
        public string sourceName;
        public string title;
        public int idx;
        public uint serialNum;
        public string contents;
        public TimeSpan sendTime;
        public bool isChecked;
        public bool isUnread;

        /// <summary>
        /// Ids, level and idx start at -1, the strings start empty rather than null, and a new mail
        /// counts as unread.
        /// </summary>
        public TextMail(bool flag) {
            sourceId = -1;
            serialNum = 0;
            isChecked = false;
            sourceCharLv = -1;
            sendTime = new TimeSpan();
            title = string.Empty;
            sourceName = string.Empty;
            contents = string.Empty;
            sourceCharId = -1;
            idx = -1;
            isUnread = true;
        }
    }

    /// <summary>
    /// Data for one item mail. Unlike TextMail, idx starts at 0, and sendTime is a DateTime
    /// starting at DateTime.MinValue rather than a TimeSpan.
    /// </summary>
    public struct PackageMail {
        public string title;
        public string contents;
        public TCommItemData commonData;
        public int idx;
        public uint serialNum;
        public DateTime sendTime;
        public bool isChecked;
        public bool isNoExpire;
        public TimeSpan expireTime;

        public PackageMail(bool flag) {
            title = string.Empty;
            contents = string.Empty;
            commonData = new TCommItemData(true);
            serialNum = 0;
            sendTime = DateTime.MinValue;
            idx = 0;
            isChecked = false;
            isNoExpire = false;
            expireTime = new TimeSpan();
        }

    }

    /// <summary>
    /// Wraps one mail list item and caches its child widgets so later updates need no name
    /// searches. Because the fields are references, a copy of this struct still drives the same
    /// GameObjects.
    /// </summary>
    public struct MailObject {
        public int currentIndex;
        public GameObject rootObject;

        public GameObject iconObject;
        
        public GameObject contentObject;
        public UILabel titleLabel;
        public UILabel contentLabel;
        public UILabel timeLabel;
        public GameObject checkSprite;
        public UISprite newSprite;
        public UISprite professionSprite;
        public UISprite raritySprite;
        public UITexture mainTexture;
        public UILabel lvText;
        
        /// <summary>
        /// Looks children up by fixed names under rootObj, so the prefab must contain Mail_Icon,
        /// MI_profession, MI_rarity, MI_Image, MI_Lv, MI_Content, MI_Title, MI_Text, MI_Time,
        /// MI_CheckMark and MI_New. The level label, check mark and new ribbon start hidden.
        /// </summary>
        public MailObject(GameObject rootObj) {
            currentIndex = -1;
            rootObject = rootObj;
            iconObject = GameObjectUtil.FindChildGameObjectByName(rootObj, "Mail_Icon");

            professionSprite = GameObjectUtil.FindChildGameObjectByName(rootObj, "MI_profession").GetComponent<UISprite>();
            raritySprite = GameObjectUtil.FindChildGameObjectByName(rootObj, "MI_rarity").GetComponent<UISprite>();
            mainTexture = GameObjectUtil.FindChildGameObjectByName(rootObj, "MI_Image").GetComponent<UITexture>();
            lvText = GameObjectUtil.FindChildGameObjectByName(rootObj, "MI_Lv").GetComponent<UILabel>();
            GameObjectUtil.SetGobjActive(lvText.gameObject, false);

            contentObject = GameObjectUtil.FindChildGameObjectByName(rootObj, "MI_Content");
            titleLabel = GameObjectUtil.FindChildGameObjectByName(rootObj, "MI_Title").GetComponent<UILabel>();
            contentLabel = GameObjectUtil.FindChildGameObjectByName(rootObj, "MI_Text").GetComponent<UILabel>();
            timeLabel = GameObjectUtil.FindChildGameObjectByName(rootObj, "MI_Time").GetComponent<UILabel>();
            checkSprite = GameObjectUtil.FindChildGameObjectByName(rootObj, "MI_CheckMark");
            GameObjectUtil.SetGobjActive(checkSprite.gameObject, false);
            newSprite = GameObjectUtil.FindChildGameObjectByName(rootObj, "MI_New").GetComponent<UISprite>();

            GameObjectUtil.SetGobjActive(newSprite.gameObject, false);
        }
        
        /// <summary>
        /// 체크박스 UI 에 체크를 켜거나 끈다.
        /// </summary>
        public void SetCheck(bool isChecked) {
            // Compares with activeSelf first, so repeated calls with the same value skip the
            // SetGobjActive call.
            if (isChecked != checkSprite.activeSelf) {
                GameObjectUtil.SetGobjActive(checkSprite, isChecked);
            }
        }

        /// <summary>
        /// new 리본 UI 를 켜거나 끈다.
        /// </summary>
        public void SetNew(bool isNew) {
            if (isNew != newSprite.gameObject.activeSelf) {
                GameObjectUtil.SetGobjActive(newSprite.gameObject, isNew);
            }
        }
    }

    /// <summary>
    /// The package-list counterpart of MailObject; it has no title or portrait widgets but adds a
    /// scope sprite, which starts hidden like the check mark.
    /// </summary>
    public struct PackageObject {
        public int currentIndex;
        public GameObject rootObject;

        public GameObject iconObject;
        
        public GameObject contentObject;
        public UILabel contentLabel;
        public UILabel timeLabel;
        public GameObject checkSprite;
        public UISprite scopeSprite;
                
        public PackageObject(GameObject rootObj) {
            currentIndex = -1;
            rootObject = rootObj;

            iconObject = GameObjectUtil.FindChildGameObjectByName(rootObj, "Mail_Icon");
            
            contentObject = GameObjectUtil.FindChildGameObjectByName(rootObj, "MI_Content");
            contentLabel = GameObjectUtil.FindChildGameObjectByName(rootObj, "MI_Text").GetComponent<UILabel>();
            timeLabel = GameObjectUtil.FindChildGameObjectByName(rootObj, "MI_Time").GetComponent<UILabel>();
            checkSprite = GameObjectUtil.FindChildGameObjectByName(rootObj, "MI_CheckMark");
            GameObjectUtil.SetGobjActive(checkSprite.gameObject, false);
            scopeSprite = GameObjectUtil.FindChildGameObjectByName(rootObj, "MI_Scope").GetComponent<UISprite>();
            GameObjectUtil.SetGobjActive(scopeSprite.gameObject, false);
        }

        /// <summary>
        /// 체크박스 UI 에 체크를 켜거나 끈다.
        /// </summary>
        public void SetCheck(bool isChecked) {
            if (isChecked != checkSprite.activeSelf) {
                GameObjectUtil.SetGobjActive(checkSprite, isChecked);
            }
        }

        /// <summary>
        /// 스코프 UI 를 켜거나 끈다.
        /// </summary>
        public void SetScope(bool isScoped) {
            if (isScoped != scopeSprite.gameObject.activeSelf) {
                GameObjectUtil.SetGobjActive(scopeSprite.gameObject, isScoped);
            }
        }
    }

    #endregion type data.

    #region server.

    /// <summary>
    /// Polls the shared wait flag once per frame; yielding a plain value inside a Unity coroutine
    /// resumes on the next frame. The callback may be null and runs only after the wait ends.
    /// </summary>
    public IEnumerator WaitForServerResponse(Action onResponse) {
        while (GFunction.IsWaitServer()) {
            yield return true;
        }
        
        if (onResponse != null) {
            onResponse();
        }
    }

    /// <summary>
    /// Static, so callers run it with StartCoroutine on some MonoBehaviour. Both branches send the
    /// same message and differ only in the pushed byte: 1 when the package count and box size
    /// differ (for example 3 against 2), otherwise 0.
    /// </summary>
    public static IEnumerator UpdateDataFromServer() {
        if (GData.PlayerPackageCount != GData.PlayerPackageBox.Count) {
            PacketData reqPacketData = new PacketData();

            // The flag byte is pushed before SendMsg, and the same packet is then given to
            // StartWaitServer, which sets the flag that the following loop polls.
            reqPacketData.Push<byte>((byte)1);
            reqPacketData.SendMsg((byte)Protocol.EProtocol.MAIL_SERVICE, (byte)EMSProtocol.EMSPROT_S_GET_MAIL_CONT);
            GData.mSODSocket.StartWaitServer((byte)Protocol.EProtocol.MAIL_SERVICE, (byte)EMSProtocol.EMSPROT_S_GET_MAIL_CONT, reqPacketData, null);

            while (GFunction.IsWaitServer()) {
                yield return true;
            }
        } else {
            PacketData reqPacketData = new PacketData();

            reqPacketData.Push<byte>((byte)0);
            reqPacketData.SendMsg((byte)Protocol.EProtocol.MAIL_SERVICE, (byte)EMSProtocol.EMSPROT_S_GET_MAIL_CONT);
            GData.mSODSocket.StartWaitServer((byte)Protocol.EProtocol.MAIL_SERVICE, (byte)EMSProtocol.EMSPROT_S_GET_MAIL_CONT, reqPacketData, null);

            while (GFunction.IsWaitServer()) {
                yield return true;
            }
        }

        // Checked only after the first wait finishes, so it sees the mail count as it stands once
        // that response is in; when the count matches the mailbox size, the character-info request
        // is skipped.
        if (GData.PlayerMailCount == GData.PlayerMailBox.Count) {
            yield break;
        }

        PacketData charInfoPacketData = new PacketData();

        // This request carries no payload, only the main and sub codes.
        charInfoPacketData.SendMsg((byte)Protocol.EProtocol.MAIL_SERVICE, (byte)EGNet.EGNET_REQUEST_CHARINFO);
        GData.mSODSocket.StartWaitServer((byte)Protocol.EProtocol.MAIL_SERVICE, (byte)EGNet.EGNET_REQUEST_CHARINFO, charInfoPacketData, null);

        while (GFunction.IsWaitServer()) {
            yield return true;
        }
    }

    #endregion server.

    // Mail message kinds: main 12; 12/1 answers with the package box (its first byte the replace
    // flag pushed here), 12/11 with the text mails.
    private static class Protocol {
        /// <summary>
        /// The enums are byte-backed, so the (byte) casts in the requests give exactly the protocol
        /// codes.
        /// </summary>
        public enum EProtocol : byte {
            MAIL_SERVICE = 12
        }
    }

    private enum EMSProtocol : byte {
        EMSPROT_S_GET_MAIL_CONT = 1
    }

    private enum EGNet : byte {
        EGNET_REQUEST_CHARINFO = 11
    }
}
