/*
 * Types strings into a label one character at a time; assigning the array restarts at its first
 * string and each Next call moves on to the following one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_BattleB_ResultMessage : MonoBehaviour
{
    [SerializeField] UILabel _label;
    
    private string[] _stringArray;
    private int _index;
    
    public string[] stringArray
    {
        get { return _stringArray; }
        set
        {
            _stringArray = value;
            _index = 0;
            Next();
        }
    }
    
    public void Next()
    {
        if (_index < stringArray.Length)
        {
            StopAllCoroutines();
            StartCoroutine(NextCoroutine());
        }
    }
    
    IEnumerator NextCoroutine()
    {
        string str = stringArray[_index++];
        int i = 0;
        // Loops Length+1 times so both the empty and the full string appear, e.g. "abc" takes four
        // 0.02 s steps.
        while (i <= str.Length)
        {
            _label.text = str.Substring(0, i++);
            yield return new WaitForSeconds(0.02f);
        }
    }
}
