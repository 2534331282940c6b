/*
 * Puts head-icon textures for characters, items, weapons and armor onto UI textures. Each setter
 * resolves a picture name through GFunction and, when it is non-empty, starts the SetTexture
 * coroutine. That coroutine takes the resource from the preload cache or loads it through RMS. The
 * UITexture's mWhatINeed field records the latest requested name, so when requests overlap only
 * the newest result is applied.
 */
using System;
using System.Collections;
using UnityEngine;

public class GTextureSys
{
    public static void SetCharHeadTexEX(UITexture uiTex, ushort charID)
    {
        if (uiTex == null)
        {
            return;
        }

        if (charID == 0)
        {
            // Id 0 leaves the current texture unchanged.
            return;
        }

        string headPicName = GFunction.GetCharHeadPicName(charID);
        if (headPicName.Equals(string.Empty))
        {
            return;
        }

        CoroutineManager.StartCoroutineEx(SetTexture(uiTex, headPicName), false);
    }

    public static void SetItemHeadTexEX(UITexture uiTex, ushort itemID)
    {
        if (uiTex == null)
        {
            return;
        }

        string resName = GFunction.GetItemHeadPicName(itemID);

        if (resName.Equals(string.Empty))
        {
            return;
        }
        CoroutineManager.StartCoroutineEx(SetTexture(uiTex, resName), false);
    }

    public static void SetWeaponHeadTexEX(UITexture uiTex, ushort weaponID)
    {
        if (uiTex == null)
        {
            return;
        }

        string resName = GFunction.GetWeaponHeadPicName(weaponID);

        if (resName.Equals(string.Empty))
        {
            return;
        }
        CoroutineManager.StartCoroutineEx(SetTexture(uiTex, resName), false);
    }

    public static void SetArmorHeadTexEX(UITexture uiTex, ushort armorID)
    {
        if (uiTex == null)
        {
            return;
        }

        string resName = GFunction.GetArmorHeadPicName(armorID);

        if (resName.Equals(string.Empty))
        {
            return;
        }
        CoroutineManager.StartCoroutineEx(SetTexture(uiTex, resName), false);
    }

    public static void SetHeadTEx(UITexture uiTex, ushort praID, byte rewardKind)
    {
        if (uiTex == null)
        {
            return;
        }

        string resName = null;

        // Id 0 leaves resName empty, and a rewardKind outside the four handled kinds leaves it
        // null; either way the method returns without touching the texture.
        if (praID == 0)
        {
            resName = string.Empty;
        }
        else if ((ECommItmKind)rewardKind == ECommItmKind.Item)
        {
            resName = GFunction.GetItemHeadPicName(praID);
        }
        else if ((ECommItmKind)rewardKind == ECommItmKind.Weapon)
        {
            resName = GFunction.GetWeaponHeadPicName(praID);
        }
        else if ((ECommItmKind)rewardKind == ECommItmKind.Armor)
        {
            resName = GFunction.GetArmorHeadPicName(praID);
        }
        else if ((ECommItmKind)rewardKind == ECommItmKind.Character)
        {
            resName = GFunction.GetCharHeadPicName(praID);
        }

        if (resName == null || resName.Equals(string.Empty))
        {
            return;
        }
        CoroutineManager.StartCoroutineEx(SetTexture(uiTex, resName), false);
    }

    public static IEnumerator SetTexture(UITexture uiTex, string resName)
    {
        if (resName.Equals(string.Empty))
        {
            yield break;
        }

        if (uiTex == null)
        {
            yield break;
        }

        // Skips only when the same name is already shown and visible; a hidden or textureless
        // UITexture with that name is reloaded.
        if (uiTex.mWhatINeed.Equals(resName) && uiTex.alpha != 0f && uiTex.mainTexture != null)
        {
            yield break;
        }

        bool canShow = false;

        if (uiTex.mainTexture != null)
        {
            // Only a texture above 1000 pixels counts as showing (for example, 32x32 = 1024 does).
            // It is hidden during the load and cleared before the swap.
            canShow = uiTex.mainTexture.width * uiTex.mainTexture.height > 1000;
        }

        // Set before loading, so a later call on the same UITexture for another name overwrites
        // it.
        uiTex.mWhatINeed = resName;

        if (canShow)
        {
            uiTex.alpha = 0f;
        }

        ResObj resObj = new ResObj();

        // A preloaded resource is used without yielding; otherwise the coroutine waits on
        // RMS.Inst.LoadEx.
        if (RMSPreLoadMgr.GetResObj(resName) != null)
        {
            resObj.loadedObj = RMSPreLoadMgr.GetResObj(resName);
        }
        else
        {
            yield return RMS.Inst.LoadEx(resName, resObj, null, null);
        }

        // If a newer request replaced the name during the load, this result is released and not
        // shown.
        if (!uiTex.mWhatINeed.Equals(resName))
        {
            resObj.DelObj();
            yield break;
        }

        if (canShow)
        {
            uiTex.mainTexture = null;
        }

        // Alpha returns to 1 even if the loaded object is not a Texture, which leaves mainTexture
        // null.
        uiTex.mainTexture = resObj.loadedObj as Texture;
        uiTex.alpha = 1f;
        resObj.DelObj();
    }
}
