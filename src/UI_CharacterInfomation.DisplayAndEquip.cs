/*
 * Drives the character info screen's display and equipment sync. It plays or hides the voiced 2D
 * model, shows and resets the skill preview character, builds skill info widgets from scene
 * templates, rebuilds cached copies of the player's weapon and equipment bags, and sends the
 * current character's loadout to the server. The model methods act on mLive2DModel when it exists
 * and fall back to mTouch2DModel otherwise. SendChangeEquipment reads mDataList at mCurrentIdx, so
 * that index must be valid before it is called.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_CharacterInfomation : UISingleton<UI_CharacterInfomation>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PlayCurrentLive2DVoice(int SoundID)
    {
        if (mLive2DModel)
        {
            // The running voice is stopped first so the new SoundID does not overlap it.
            mLive2DModel.StopVoice();
            mLive2DModel.PlayVoice(SoundID);
        }
        else if (mTouch2DModel)
        {
            mTouch2DModel.StopVoice();
            mTouch2DModel.PlayVoice(SoundID);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetLive2DDisplay(bool iShow)
    {
        if (mLive2DModel)
        {
            // Asking for the state the model already has returns early, so mVoice2Timer is not
            // reset and no fade starts.
            if (mLive2DModel.Visible == iShow)
            {
                return;
            }
            mVoice2Timer = -1f;
            if (!iShow)
            {
                // Only the Live2D branch fades its voice on hide; the touch model is just
                // deactivated.
                mLive2DModel.FadeVoice(0f, 0.5f);
            }
            mLive2DModel.Visible = iShow;
        }
        else if (mTouch2DModel)
        {
            if (mTouch2DModel.gameObject.activeSelf == iShow)
            {
                return;
            }
            mVoice2Timer = -1f;
            GameObjectUtil.SetGobjActive(mTouch2DModel.gameObject, iShow);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetPreviewCharDisplay(bool iShow)
    {
        // The guard stops repeated show calls from restarting the Ready animation.
        if (mSkillPreviewRoot.activeSelf == iShow)
        {
            return;
        }
        GameObjectUtil.SetGobjActive(mSkillPreviewRoot, iShow);
        // The root is toggled even when no preview character exists.
        if (!mSkillPreviewChar)
        {
            return;
        }
        if (iShow)
        {
            // Each show clears running tweens and restores the stored position and a 180 degree Y
            // rotation, so the preview always starts from the same pose.
            mSkillPreviewChar.StopAllTween();
            mSkillPreviewChar.PositionLocal = mSkillPreviewCharOriginalPos;
            mSkillPreviewChar.Rotation = new Vector3(0f, 180f, 0f);
            mSkillPreviewChar.Play(ESkillAnimation.Ready);
        }
        else
        {
            mSkillPreviewChar.StopAnimation();
            mSkillPreviewChar.StopAllTween();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void SendChangeEquipment()
    {
        PacketData packet = new PacketData();
        TCharacterData tCharacterData = mDataList[mCurrentIdx];
        // Layout: the character's bag order, bag index and card ID, then six slot entries of (byte
        // order, byte index, ushort ID). The casts truncate, so a CardID of 70000 would be sent as
        // 4464.
        packet.Push<byte>((byte)tCharacterData.BagOrder, false);
        packet.Push<byte>((byte)tCharacterData.BagIndex, false);
        packet.Push<ushort>((ushort)tCharacterData.CardID, false);

        // -1 marks an empty slot; it is sent as three zeros, so every slot entry has the same size
        // whether filled or empty.
        if (tCharacterData.EquipmentIndex[0] != -1)
        {
            TWeaponData tWeaponData = GFunction.FindWeaponByIndex(tCharacterData.EquipmentIndex[0]);
            packet.Push<byte>((byte)tWeaponData.BagOrder, false);
            packet.Push<byte>((byte)tWeaponData.BagIndex, false);
            packet.Push<ushort>((ushort)tWeaponData.EquipmentID, false);
        }
        else
        {
            packet.Push<byte>(0, false);
            packet.Push<byte>(0, false);
            packet.Push<ushort>(0, false);
        }

        // Slots 1 to 5 are looked up with FindEquipmentByIndex, while slot 0 uses the weapon
        // lookup.
        for (int slot = 1; slot <= 5; slot++)
        {
            if (tCharacterData.EquipmentIndex[slot] != -1)
            {
                TArmorData tEquipmentData = GFunction.FindEquipmentByIndex(tCharacterData.EquipmentIndex[slot]);
                packet.Push<byte>((byte)tEquipmentData.BagOrder, false);
                packet.Push<byte>((byte)tEquipmentData.BagIndex, false);
                packet.Push<ushort>((ushort)tEquipmentData.EquipmentID, false);
            }
            else
            {
                packet.Push<byte>(0, false);
                packet.Push<byte>(0, false);
                packet.Push<ushort>(0, false);
            }
        }

        packet.SendMsg(5, 2, false);
        // The same (5, 2) pair and packet are passed to StartWaitServer after sending.
        GData.mSODSocket.StartWaitServer(5, 2, packet, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private SkillInfo CreateNewInfoBox()
    {
        SkillInfo result = default(SkillInfo);
        result.mSkillName = UnityEngine.Object.Instantiate(mSkillNameTemplate.gameObject).GetComponent<UILabel>();
        result.mSkillText = UnityEngine.Object.Instantiate(mSkillTextTemplate.gameObject).GetComponent<UILabel>();
        result.mSkillTypeBtn = UnityEngine.Object.Instantiate(mSkillTypeBtnTemplate.gameObject).GetComponent<UIButton>();
        // mSkillType is not cloned on its own; it is a named child found inside the freshly cloned
        // button.
        result.mSkillType = GameObjectUtil.FindChildGameObjectByName(result.mSkillTypeBtn.gameObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(17082)).GetComponent<UILabel>();
        result.mSkillConsumeText = UnityEngine.Object.Instantiate(mSkillConsumeTextTemplate.gameObject).GetComponent<UILabel>();
        result.mSkillBpText = UnityEngine.Object.Instantiate(mSkillBpTextTemplate.gameObject).GetComponent<UILabel>();
        result.mSkillLeaderText = UnityEngine.Object.Instantiate(mSkillType2Template.gameObject).GetComponent<UILabel>();
        result.mSkillTypeSprite = UnityEngine.Object.Instantiate(mSkillTypeSpriteTemplate.gameObject).GetComponent<UISprite>();

        // Clones go under their template's parent, except mSkillType, which stays under its cloned
        // button.
        result.mSkillName.transform.parent = mSkillNameTemplate.transform.parent;
        result.mSkillText.transform.parent = mSkillTextTemplate.transform.parent;
        result.mSkillTypeBtn.transform.parent = mSkillTypeBtnTemplate.transform.parent;
        result.mSkillType.transform.parent = result.mSkillTypeBtn.transform;
        result.mSkillConsumeText.transform.parent = mSkillConsumeTextTemplate.transform.parent;
        result.mSkillBpText.transform.parent = mSkillBpTextTemplate.transform.parent;
        result.mSkillLeaderText.transform.parent = mSkillType2Template.transform.parent;
        result.mSkillTypeSprite.transform.parent = mSkillTypeSpriteTemplate.transform.parent;

        // Scales are copied after reparenting, because setting transform.parent keeps world scale
        // and can change localScale.
        result.mSkillName.transform.localScale = mSkillNameTemplate.transform.localScale;
        result.mSkillText.transform.localScale = mSkillTextTemplate.transform.localScale;
        result.mSkillTypeBtn.transform.localScale = mSkillTypeBtnTemplate.transform.localScale;
        // The scale comes from mSkillTypeTemplate, although the label itself came from the button
        // clone.
        result.mSkillType.transform.localScale = mSkillTypeTemplate.transform.localScale;
        result.mSkillConsumeText.transform.localScale = mSkillConsumeTextTemplate.transform.localScale;
        result.mSkillBpText.transform.localScale = mSkillBpTextTemplate.transform.localScale;
        result.mSkillLeaderText.transform.localScale = mSkillType2Template.transform.localScale;
        result.mSkillTypeSprite.transform.localScale = mSkillTypeSpriteTemplate.transform.localScale;
        return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateBagCache()
    {
        // Both caches are rebuilt from scratch on each call, with one Clone per bag entry in bag
        // order.
        mPlayerWeaponBagCache.Clear();
        for (int num = 0; num < GData.PlayerWeaponBag.Count; num++)
        {
            mPlayerWeaponBagCache.Add(GData.PlayerWeaponBag[num].Clone());
        }
        mPlayerEquipmentBagCache.Clear();
        for (int num2 = 0; num2 < GData.PlayerEquipmentBag.Count; num2++)
        {
            mPlayerEquipmentBagCache.Add(GData.PlayerEquipmentBag[num2].Clone());
        }
    }
}
