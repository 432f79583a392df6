/*
 * Parses one layout record of the form 'name x y z rx ry rz', with fields separated by single
 * spaces, into a building group index, a position and a rotation built from Euler angles in
 * degrees.
 */
using System;
using UnityEngine;

public class TileNodeData : IComparable<object>
{
    public int 			groupID = -1;
    public Vector3		position;
    public Quaternion 	rotation;

    public TileNodeData(string iData, string[] iBuildingGroups)
    {
        string[] strData = iData.Split(' ');
        string strBuildingName	= strData[0];

        // The first field must match a group name exactly; the first match wins.
        for(int k = 0; k < iBuildingGroups.Length; k++)
        {
            if(iBuildingGroups[k] == strBuildingName)
            {
                groupID = k;
                break;
            }
        }

        // float.Parse uses the current culture, so the decimal separator in the layout text must
        // match that culture.
        position = new Vector3(float.Parse(strData[1]), float.Parse(strData[2]), float.Parse(strData[3]));
        rotation = Quaternion.Euler(new Vector3(float.Parse(strData[4]), float.Parse(strData[5]), float.Parse(strData[6])));

        if(groupID < 0) {
            Debug.Log("Could no find building: " + strBuildingName);
        }
    }

    /**
     * Necessary to sort z order
     */
    public int CompareTo(System.Object other)
    {
        // Any instance compares as greater than null, so null sorts first.
        if(other == null) {
            return 1;
        }

        TileNodeData		otherTileNodeData;

        otherTileNodeData = other as TileNodeData;

        // Ordering depends on z alone; nodes with equal z compare as equal.
        return this.position.z.CompareTo(otherTileNodeData.position.z);
    }
}
