/*
 * Lists the layout texts of a tier and the z range in which it is used; an end distance of zero
 * leaves the range open.
 */
using System;
using UnityEngine;

[Serializable]
public class TierInfo
{
    public TextAsset[] 	tilesData;
    public int			startDistance;
    public int 			endDistance;
}
