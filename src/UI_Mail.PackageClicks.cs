/*
 * Handles package clicks in the mail screen by requesting the clicked package, and tracks whether
 * the package list is being dragged through a shared flag.
 */
using System.Runtime.CompilerServices;
using UnityEngine;


public partial class UI_Mail : UISingleton<UI_Mail>
{
    #region 지급품
    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnClickPackageContent(GameObject obj)
    {
        // The package index comes from the parent object's name, so each package's parent must be
        // named with its number.
        int index = StringUtil.ToInt(obj.transform.parent.name);
        SendGetOnePackageProtocol(index);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnPackageDragStart()
    {
        mIsPackageDragging = true;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnPackageDragEnd()
    {
        mIsPackageDragging = false;
    }
    #endregion
}
