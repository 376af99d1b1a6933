/*
 * Contract for an entity holding per-TheType maps of side placement, positions and plane connect
 * points, plus a left flag. Two init methods fill these from a force area and count and a weak
 * area and count.
 */
using System.Collections.Generic;
using UnityEngine;
using WiringAlgo_2_0.Constant;

namespace WiringAlgo_2_0.Entity
{
    public interface IConnecter
    {
        Dictionary<TheType, OnSideType> EleThroughOnSideMap { get; }
        void InitEleThroughOnSideOnEntity(Area forceArea, int forceCount, Area weakArea, int weakCount);
        Dictionary<TheType, List<Vector3>> PointsOnEntity { get; }


        void InitPointsOnEntity(Area forceArea, int forceCount, Area weakArea, int weakCount);

        Dictionary<TheType, List<ConnectPoint>> PointsOnPlane { get; }
        Dictionary<TheType, bool> TypeUseLeft { get; }
    }
}
