/*
 * Shows an event count badge: setting value stores it, hides the object at zero, and otherwise
 * shows the object and writes the number into the label.
 */
using UnityEngine;
using Gui;

/// <summary>
/// *イベント発生数
/// </summary>
public class GUI_TownB_ContentEventCount : MonoBehaviour
{
    [SerializeField] private UILabel _normal;

    private int _val;

    public int value
    {
        get { return _val; }
        set
        {
            _val = value;

            if (value == 0) this.gameObject.SetActive(false);
            else
            {
                this.gameObject.SetActive(true);

                _normal.text = value.ToString();
            }
        }
    }
}
