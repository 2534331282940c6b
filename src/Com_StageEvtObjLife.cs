using UnityEngine;

/// <summary>
/// A stage event object that has a life; the life searches keep one as their target.
/// </summary>
public class Com_StageEvtObjLife : Com_StageEvtComp
{
}
