/*
 * Adds no code of its own and registers the inherited color effect as a menu component.
 */
using UnityEngine;

[ExecuteInEditMode]
[ImageEffectTransformsToLDR]
[AddComponentMenu("Image Effects/Amplify Color")]
public sealed class AmplifyColorEffect :  AmplifyColorBase
{

}
