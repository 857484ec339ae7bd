/*
 * Checks that CreateSql_Where ORs the distinct, non-zero ItemCd values in order and returns an
 * empty string for an empty list.
 */
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
    [Fact]
    public void CreateSqlWhereJoinsDistinctCodesAndSkipsZero()
    {
        var items = new List<EITEM> { new EITEM { ItemCd = 3 }, new EITEM { ItemCd = 0 }, new EITEM { ItemCd = 5 }, new EITEM { ItemCd = 3 } };

        Assert.Equal(" where  ItemCd = 3  or  ItemCd = 5 ", CommonFunction.CreateSql_Where(items));
        Assert.Equal(string.Empty, CommonFunction.CreateSql_Where(new List<EITEM>()));
    }
}
