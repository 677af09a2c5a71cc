/*
 * An empty subclass of XDataNGUIBasePanel that declares no fields and no Awake of its own.
 */
using UnityEngine;

public class XDataObMatchPanel : XDataNGUIBasePanel
{
    
}
