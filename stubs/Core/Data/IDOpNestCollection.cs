// Stand-in for the suite's platform: a bracketed group of conditions.
namespace Welririx.Core.Data
{
    public class IDOpNestCollection : IDOperative
    {
        private readonly DBOperativeCollection m_inner;
        private readonly Concatinator m_innerJoin;

        /// <param name="outerJoin">How the group joins the conditions around it.</param>
        /// <param name="innerJoin">How the conditions inside the group are joined.</param>
        public IDOpNestCollection(DBOperativeCollection inner, Concatinator outerJoin, Concatinator innerJoin)
        {
            m_inner = inner;
            Join = outerJoin;
            m_innerJoin = innerJoin;
        }

        public override string RenderCondition(DBParameterCollection parameters)
        {
            string condition = m_inner.RenderWhere(parameters, m_innerJoin);
            return condition == null ? null : "(" + condition + ")";
        }
    }
}
