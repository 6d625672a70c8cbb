using UnityEngine;
using Xunit;

/// <summary>The load callbacks of a pooled asset (needs Frames.cs).</summary>
public class ObjectPoolDataTests
{
    // Two parts wait for one pooled asset and the first one leaves: the second still hears that it has loaded.
    [Fact]
    public void PoolDataKeepsTheOtherCallbackWhenOneIsRemoved()
    {
        Frames.Reset();
        var data = new GameObject("Pool").AddComponent<cObjectPoolData>();
        int heard = 0;
        UnityEngine.Events.UnityAction<cObjectPoolData> first = d => { }, second = d => heard++;
        data.Add(cObjectPoolData.eEvntType.LoadComplete, first);
        data.Add(cObjectPoolData.eEvntType.LoadComplete, second);

        data.Remove(cObjectPoolData.eEvntType.LoadComplete, first);
        data.Invoke(cObjectPoolData.eEvntType.LoadComplete);

        Assert.Equal(1, heard);
    }
}
