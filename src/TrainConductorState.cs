/*
 * Train conductor stages: wait for a train, disable bridges and wait, train passes, then enable
 * bridges and wait.
 */
using UnityEngine;

public enum TrainConductorState
{
	WAITING_FOR_NEXT_TRAIN,
	DISABLING_BRIDGES,
	WAITING_FOR_BRIDGES_TO_DISABLE,
	TRAIN_PASSING,
    ENABLING_BRIDGES,
	WAITING_FOR_BRIDGES_TO_ENABLE
}
