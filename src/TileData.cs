/*
 * Splits a layout text on ';' into records and parses each one into a TileNodeData, keeping file
 * order.
 */
using System;
using UnityEngine;
using System.Collections;

public class TileData
{
    public ArrayList tileNodeData;

    public TileData(TextAsset iTile, string[] iBuildingGroups)
    {
        tileNodeData = new ArrayList();
        string[] strRawNodes;

        strRawNodes = iTile.text.Split(';');

        for(int i = 0; i < strRawNodes.Length; i++) {

            // Records of five characters or fewer are dropped, which skips blank pieces such as
            // the one after a trailing ';'.
            if(strRawNodes[i].Length > 5) {
                TileNodeData nodeData = new TileNodeData(strRawNodes[i], iBuildingGroups);
                tileNodeData.Add(nodeData);
            }
        }
    }
}
