/*
 * Provides one shared instance through a static readonly field.
 */
namespace WiringAlgo_2_0.Utility {
    public class BridgeWallConverter {
        public static readonly BridgeWallConverter Instance = new BridgeWallConverter();

        public void ConvertAllBridgeToWall() {
        }
    }
}
