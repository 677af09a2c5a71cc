/*
 * Panel type deriving from XDataNGUIBasePanel that adds no members.
 */
using UnityEngine;

public class XDataBaseMenuPanel : XDataNGUIBasePanel
{
}
