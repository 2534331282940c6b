/*
 * Drives a character-creation screen: on load it looks up the name input, OK and random-name
 * buttons and background, clears the name, loads the background texture and binds the button
 * handlers. OK validates the typed name, then starts a coroutine that locks the OK button, sends
 * the name to the server and polls until the wait ends. The random button only fills the input
 * field.
 */
using UnityEngine;
using System.Collections;
using System.Timers;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色创建界面
///    * 客户端发送主档角色创建请求
///    * 服务器返回主档角色创建结果
/// </summary>
public class UI_CharacterCreate : UISingleton<UI_CharacterCreate>
{
    private UIInput mNameInput = null;
    private BoxCollider mOkBtn = null;
    private BoxCollider mRandomBtn = null;
    private UITexture mBackground = null;

    protected override void OnLoadComplete()
    {
        mNameInput = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(gameObject, "CharacterCreate_MainPanel"), "CharacterCreate_NameInput").GetComponent<UIInput>();
        // Start with an empty name each time the screen loads.
        mNameInput.value = string.Empty;

        mOkBtn = GameObjectUtil.FindChildGameObjectByName(gameObject, "CharacterCreate_OkBtn").GetComponent<BoxCollider>();
        mRandomBtn = GameObjectUtil.FindChildGameObjectByName(gameObject, "CharacterCreate_RandomBtn").GetComponent<BoxCollider>();
        mBackground = GameObjectUtil.FindChildGameObjectByName(gameObject, "CharacterCreate_Background").GetComponent<UITexture>();

        CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(mBackground, GFunction.GetBgPicFileName(3)));

        // Assigning onClick replaces any handler already on the button rather than adding one.
        UIEventListener.Get(mOkBtn.gameObject).onClick = OnClickOkBtn;
        UIEventListener.Get(mRandomBtn.gameObject).onClick = OnClickRandomBtn;
    }

    protected override void OnShow(bool isShow)
    {
        
    }

    private void OnClickOkBtn(GameObject obj)
    {
        bool checkNameValid = true;
        string errorStr = string.Empty;
        // Length counts UTF-16 characters, so a 9-character name fails and an 8-character one
        // passes.
        if (mNameInput.value.Length > 8)
        {
            checkNameValid = false;
            errorStr += GFunction.GetCommStr(60065);
        }
        // Both checks run, so a long name containing a banned word shows both error strings
        // together.
        if (GFunction.ContainsDirtyWord(mNameInput.value, true))
        {
            checkNameValid = false;
            errorStr += GFunction.GetCommStr(60027);
        }

        if (!checkNameValid)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60066) + errorStr);
            return;
        }

        // 发送角色创建请求
        CoroutineManager.StartCoroutineEx(WaitProtocol());
    }

    private void OnClickRandomBtn(GameObject obj)
    {
        mNameInput.value = GFunction.GetRandomName();
    }

    /// <summary>
    /// 发送创建角色的请求
    /// </summary>
    private void sendCreateCharacter()
    {
        PacketData pocket = new PacketData();
        // The name is the only value in the request.
        pocket.Push(mNameInput.value);
        pocket.SendMsg((byte)PacketType.MAIN_CHARACTER, (byte)PacketType.SCS_MAIN_CHARACTER_DATA_REQ);
        // Registers a wait on the same type pair and packet just sent, which
        // GFunction.IsWaitServer later reports on.
        GData.mSODSocket.StartWaitServer((byte)PacketType.MAIN_CHARACTER, (byte)PacketType.SCS_MAIN_CHARACTER_DATA_REQ, pocket);
    }
    private IEnumerator WaitProtocol()
    {
        if (null != mOkBtn)
        {
            // Disabling the collider blocks repeat clicks, so only one request is outstanding.
            mOkBtn.enabled = false;
        }

        // Waits one frame before sending.
        yield return null;
        sendCreateCharacter();

        // Yields once per frame while the server wait is active, then falls through to re-enable
        // OK.
        while (true)
        {
            if (GFunction.IsWaitServer())
            {
                yield return true;
            }
            else
            {
                break;
            }
        }

        if (null != mOkBtn)
        {
            mOkBtn.enabled = true;
        }

        yield return false;
    }
}

/// <summary>
/// Message kinds of the character creation: the server checks the name and answers 2/2
/// (SODProtocol.NetMsg_002_002).
/// </summary>
public enum PacketType : byte
{
    MAIN_CHARACTER = 2,
    SCS_MAIN_CHARACTER_DATA_REQ = 2,
}
