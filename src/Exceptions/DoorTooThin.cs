/*
 * Exception with the DoorTooThin code; the constructor that takes a door uses the door's Id as the
 * message.
 */
using WiringAlgo_2_0.Entity;

namespace WiringAlgo_2_0.Exceptions
{
    public class DoorTooThin : AlgoExceptionBase
    {
        public DoorTooThin() : base(ExceptionManager.ErrorCode.DoorTooThin) { }

        public DoorTooThin(Door door) : base(ExceptionManager.ErrorCode.DoorTooThin,door.Id) { }
    }
}
