// Stand-in for NGUI's UIWidgetContainer (the NGUI plug-in): the base of the controls that hold widgets.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour { }
