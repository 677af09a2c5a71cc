/*
 * Empty component base for the mini-map object classes in this program.
 */
using UnityEngine;

public class XDataBaseMiniMapObject : MonoBehaviour
{
}
