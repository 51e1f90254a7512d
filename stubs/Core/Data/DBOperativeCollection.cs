// Stand-in for the suite's platform: conditions and sort terms that become a WHERE and ORDER BY with parameters.
namespace Welririx.Core.Data
{
    using System.Collections.Generic;

    public class DBOperativeCollection : List<IDOperative>
    {
        /// <summary>The conditions joined by AND (or as each says), or null when there are none.</summary>
        public string RenderWhere(DBParameterCollection parameters)
        {
            return RenderWhere(parameters, Concatinator.AND);
        }

        internal string RenderWhere(DBParameterCollection parameters, Concatinator join)
        {
            string where = null;
            foreach (IDOperative operative in this)
            {
                string condition = operative.RenderCondition(parameters);
                if (condition == null) continue;
                Concatinator joiner = operative is IDOpNestCollection ? operative.Join : join;
                where = where == null ? condition : where + (joiner == Concatinator.OR ? " OR " : " AND ") + condition;
            }
            return where;
        }

        /// <summary>The sort terms, or null when there are none.</summary>
        public string RenderOrderBy()
        {
            string orderBy = null;
            foreach (IDOperative operative in this)
            {
                string term = operative.RenderOrderBy();
                if (term != null) orderBy = orderBy == null ? term : orderBy + ", " + term;
            }
            return orderBy;
        }
    }
}
