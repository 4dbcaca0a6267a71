using System;
using System.Collections.Generic;

namespace LanvoRix.Ads
{
public class AdColonySettings : SettingsObject<AdColonySettings>
{
    private const String AppVersionKey = "AppVersion";
    private const String AppIdKey = "AppId";
    private const String ZoneIdsKey = "ZoneIds";
    private const String WeightKey = "Weight";

    public String AppVersion
    {
        get { return GetSetting(AppVersionKey); }
    }

    public String AppId
    {
        get { return GetSetting(AppIdKey); }
    }

    public String[] ZoneIds
    {
        get { return GetSetting(ZoneIdsKey).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries); }
    }

    public int Weight
    {
        get
        {
            int weight;
            return Int32.TryParse(GetSetting(WeightKey, "1"), out weight) ? weight : 1;
        }
    }

    public override List<String> GetKeys()
    {
        return new List<String>() { AppVersionKey, AppIdKey, ZoneIdsKey, WeightKey };
    }
}
}
