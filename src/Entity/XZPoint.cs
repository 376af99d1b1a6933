/*
 * Pairs an end entity with the path connected to it, held in two public settable fields.
 */
using UnityEngine;

namespace WiringAlgo_2_0.Entity
{
    public class XZPoint
    {
        public EndEntity Connected;
        public AlgoPath Path;
        public XZPoint(EndEntity connected, AlgoPath path)
        {
            Connected = connected;
            Path = path;
        }
    }
}
