/// <summary>
/// Labels for throttled kinds of unit work. Each name pairs a routine, such as GetTargets or
/// UpdateFromAggregate, with the case it covers, for example an aggregate leader whose target list
/// is old.
/// </summary>
public enum ActionThrottlingCategory
{
	GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST,
	GetTargets_AGGREGATE_LEADER_WITH_NO_IN_RANGE_TARGET_LIST,
	GetTargets_AGGREGATE_LEADER_WITH_OLD_TARGET_LIST,
	UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_NO_TARGET_LIST,
	UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_NO_IN_RANGE_TARGET_LIST,
	UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_OLD_TARGET_LIST,
	UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_CURRENT_TARGET_LIST,
	GetTargets_NON_AGGREGATED_WITH_NO_TARGET_LIST,
	GetTargets_NON_AGGREGATED_WITH_OLD_TARGET_LIST,
	GetTargets_MINOR_FACTION,
	FindAggregateDataSource_MINOR_FACTION,
	UpdateFromAggregate_MINOR_FACTION,
	GetTargets_AGGREGATE_LEADER_WITH_ONLY_OVERKILL_TARGETS,
	GetTargets_EVERYONE_ELSE,
	FindAggregateDataSource,
	CheckChaseAndRetreatFromGuardPost,
	FireExplosion,
	TryFindAssistTarget,
	TryAIEngineerRetreat,
	DoCommandStationLogic,
	CollisionChecks,
	TryFindOther,
	TryProtections,
	TryFindTachyonTargets,
	TryFindTractorTargets,

	/// <summary>
	/// Length is 25, since the categories take the values 0 to 24.
	/// </summary>
	Length
}
