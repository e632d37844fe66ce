using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.ME.DTO;

namespace Ufida.T.ME.Interface
{
    /// <summary>
    /// Adjusts members' points, for the members given or all members of the search.
    /// </summary>
    public interface IIntegralAdjust
    {
        void IntegralAdjustAllQuery(IntegralAdjustDTO dto, SearchStyle style);
        void IntegralAdjust(string[] ids, IntegralAdjustDTO dto);
        IntegralAdjustDTO GetInstance(object args);
    }

    public interface IIntegralClear
    {
        void IntegralClearAllQuery(IntegralClearDTO dto, SearchStyle style);
        void IntegralClear(string[] ids, IntegralClearDTO dto);
    }

    public interface IMemberIntegral
    {
        /// <summary>
        /// True when some member fails the state check; the failing rows are left in the session.
        /// </summary>
        bool MemberStateAllDataCheck(SearchStyle style);
        bool MemberStateSelectDataCheck(string[] ids, SearchStyle style);
        bool IsUMember(string[] ids);
        int GetIntegralPrecision();
    }
}
