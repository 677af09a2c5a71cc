/*
 * Empty MonoBehaviour with no members, so it adds no behaviour.
 */
using UnityEngine;

public class DetailHeroItemVoice : MonoBehaviour
{
}
