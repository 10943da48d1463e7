/*
 * Builds one record per campaign type, holding its localized name and description plus the limits
 * derived for it, and keeps the records in a list and a keyed lookup. Initialize must run before
 * DefaultData, List or Dictionary are read. A Defender type gets its numbers from the digits in
 * its own enum name, and every other type keeps the field defaults.
 */
using System;
using System.Collections.Generic;

public class CampaignTypeData
{
	public readonly CampaignType Type;
	public readonly string Text;
	public readonly string Description;
    public Expansion AssociatedExpansion = Expansion.None;

    public int MaxGameMinute = 0;
    public int MaxGameSecond = 0;
    public int MaxTrialTime = 3 * 60 * 60; //default, 10800
    public int WaveTimeMultiplier = 0;
    public int AIPStartingDivisor = 0;
    public int AIPPerWave = 0;

    public bool IsSimpleMultiplanet = false;
    public bool IsDefender = false;
    public bool IsConstructor = false;

	public CampaignTypeData(CampaignType Type)
	{
		this.Type = Type;
        this.Text = Language.Current.GetValueOnce("CT_" + this.Type);
        this.Description = Language.Current.GetValueOnce("CT_" + this.Type + "_Description");
        switch(this.Type)
        {
            case CampaignType.Defender15:
            case CampaignType.Defender30:
            case CampaignType.Defender45:
            case CampaignType.Defender60:
            case CampaignType.Defender90:
            case CampaignType.Defender120:
            case CampaignType.Defender240:
                AssociatedExpansion = Expansion.LightOfTheSpire;
                Description = Language.Current.GetValue("CT_Defender_Description") + Description;
                // Minutes come from the enum name: Defender90 becomes "90" and then 90, so a new
                // Defender value must keep this naming pattern.
                MaxGameMinute = Convert.ToInt32(Type.ToString().Replace("Defender", ""));
                MaxGameSecond = MaxGameMinute * 60;
                IsDefender = true;
                IsSimpleMultiplanet = true;
                // Integer division: Defender90 gives 2, while Defender15 and Defender30 give 0;
                // AIPPerWave below gives 1100/90 = 12 for Defender90.
                WaveTimeMultiplier = MaxGameMinute / 36;
                if (WaveTimeMultiplier < 0) WaveTimeMultiplier = 0;
                AIPStartingDivisor = MaxGameMinute * 4;
                AIPPerWave = 1100 / MaxGameMinute;
                break;
        }

        // Defender90 gives 5400/3 = 1800 seconds, which replaces the default; non-Defender types
        // have 0 here and keep 10800.
        int trialTime = MaxGameSecond / 3;
        if (trialTime > 0 && trialTime < MaxTrialTime)
            MaxTrialTime = trialTime;
	}

    public override string ToString() { return this.Text; }

    public static CampaignTypeData DefaultData = null;

    public static readonly Dictionary<CampaignType, CampaignTypeData> Dictionary = new Dictionary<CampaignType, CampaignTypeData>();
    public static readonly List<CampaignTypeData> List = new List<CampaignTypeData>();

    public static void Initialize()
    {
        CampaignTypeData type;
        // Dictionary.Add throws on a repeated key, so this must be called only once.
        for (CampaignType value = CampaignType.Conquest; value < CampaignType.Length; value++)
        {
            type = new CampaignTypeData(value);
            List.Add(type);
            Dictionary.Add(value, type);
            if (value == CampaignType.Conquest)
                DefaultData = type;
        }
    }
}
