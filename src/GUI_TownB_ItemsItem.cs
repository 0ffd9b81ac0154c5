/*
 * On wake, adds one clone of the _bg sprite's object as a child of the _layer widget's object,
 * once for each instance.
 */
using UnityEngine;

public class GUI_TownB_ItemsItem : MonoBehaviour
{
    #pragma warning disable 0649

    [SerializeField]
    UISprite _bg;

    [SerializeField]
    UIWidget _layer;

    #pragma warning restore 0649

	// Use this for initialization
    void Awake() {
        //タイトルウインドウのクローン生成
        NGUITools.AddChild(_layer.gameObject, _bg.gameObject);
    }
}
