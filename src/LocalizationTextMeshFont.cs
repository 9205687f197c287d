/*
 * Localized text mesh that swaps font and material on language change but never replaces its text.
 */
using UnityEngine;

public class LocalizationTextMeshFont : LocalizationTextMesh
{
	public override void UpdateText()
	{
	}
}
