/*
 * Defines the passenger states, declared in order from waiting at a stop, through riding, to
 * stepping off.
 */
namespace CityBus
{
    public enum PassengerStatus
    {
        /// <summary>
        /// Being first, RandomWalk has value zero, so it is the default for any unassigned
        /// PassengerStatus.
        /// </summary>
        RandomWalk,
        WaitingForBus,
        WalkTowardsBus,
        WaitingToStepOnBusQueue,
        SteppingIntoBus,
        MovingTowardsSeat,
        SittingOnSeat,
        MovingAwayFromSeat,
        SteppingOutOfBus,
        WalkingTowardsBusStop
    }
}
