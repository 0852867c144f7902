/*
 * Holds four public integers for inspector editing, with no behavior.
 */
using UnityEngine;

public class DebugObj : MonoBehaviour 
{
    public int index1;
    public int index2;
    public int index3;
    public int index4;
}
