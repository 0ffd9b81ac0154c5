// Stand-in for NGUI's UIFont (the NGUI plug-in): a bitmap font asset. Nothing is drawn.
using UnityEngine;

public class UIFont : MonoBehaviour { }
