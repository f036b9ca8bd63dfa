using System.Collections.Generic;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ResourceTests {
    [Fact]
    public void GameResourceClampsToItsRangeAndCallsBackOnRealChangesOnly() {
        var seen = new List<int>();
        var money = new GameResource<int>(300, 0, 9999, seen.Add);
        money.Value = 10000;
        money.Value = 12000;
        Assert.Equal(9999, money.Value);
        money.Value = -5;
        money.Value = -1;
        Assert.Equal(0, (int)money);
        Assert.Equal(new[] { 300, 9999, 0 }, seen);
    }
}
