// The tuning-value keys of GameDataSourceModel, as GameDataSourceModel.OutputTypeField prints them.
using Gravity.ExcelSerializer;

[IgnoreEnumValidation]
public enum ModifyDataType
{
	None,
	ScoreScale,
	GoldScale,
	ExtraGameTime,
	ExtraStartPointTime,
	BeginRecycleCount,
	ProtectTileBombTimes,
	ExtraDownTimeScale,
	ExtraTileBombTime,
	BombCreatePropobility,
	AlmightyCreatePropobility,
	AccComboScore,
	AccComboCoin,
	DestroyTileScore,
	DestroyTileCoin,
	ClickTileScore,
	ReplaceCreateTime,
	ProtectionCreateCount,
	DangerScore,
	GoalZoneScoreScale,
	TimeMoneyScale,
	AbilityScale,
	GoodsPriceScale,
	SkillReplaceCreatePropobility,
	SkillProtectionCreatePropobility,
	ExplosionProtectAlways,
	AccScoreDuration,
	AccCoinDuration,
}

/// <summary>
/// An effect that GlobalManager.Refresh applies to the tuning values after restoring the baseline.
/// </summary>
public interface IDataModifier
{
    void Modify(GameDataSourceModel data);
}
