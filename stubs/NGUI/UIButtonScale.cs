// Stand-in for NGUI's UIButtonScale: the client only looks it up; scaling a pressed button shows nothing here.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
