/*
 * Collects info objects for the current request, and BoBase hands it to business objects. Throw
 * only appends a new instance and raises no exception; GetFirst returns the earliest one, or null.
 */
using System.Collections.Generic;

namespace CALVOVIA.Context
{
    /// <summary>
    /// 信息池：业务对象放入信息，调用者取出第一条
    /// </summary>
    public class InfoPot
    {
        private List<SimpleInfo> _infos = new List<SimpleInfo>();

        public void Throw<T>() where T : SimpleInfo, new()
        {
            _infos.Add(new T());
        }

        public bool HasInfo
        {
            get { return _infos.Count > 0; }
        }

        public SimpleInfo GetFirst()
        {
            return _infos.Count > 0 ? _infos[0] : null;
        }
    }
}
