// Stand-in for the MobileAppTracking (MAT) install-tracking SDK: logs each call.
using UnityEngine;

namespace MATSDK
{
    public static class MATBinding
    {
        public static void Init(string advertiserId, string conversionKey) { Debug.Log("[MAT] Init " + advertiserId); }
        public static void MeasureSession() { Debug.Log("[MAT] MeasureSession"); }
    }
}
