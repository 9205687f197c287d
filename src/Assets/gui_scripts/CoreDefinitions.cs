/*
 * Shared enums: level IDs, plus the axis options SplashTexture uses to pin its texture.
 */
using UnityEngine;

public enum eLevelID
{
	Bar,
	Winter,
	Moving
};




public enum eLepyVertical
{
    NieLep,
    Gora,
    Dol
};

public enum eLepyHorizontal
{
    NieLep,
    Lewo,
    Prawo
};
