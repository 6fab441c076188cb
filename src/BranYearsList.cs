/*
 * Response shape for the branch-years request: a list of integer years in data.
 */
using System.Collections.Generic;

namespace Data
{
    /// <summary>
    /// 支线年份接口的返回
    /// </summary>
    public class BranYearsList
    {
        public List<int> data;
    }
}
