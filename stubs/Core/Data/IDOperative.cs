// Stand-in for the suite's platform: one part of a WHERE or ORDER BY clause.
namespace Welririx.Core.Data
{
    public abstract class IDOperative
    {
        /// <summary>How this part joins the parts before it.</summary>
        public Concatinator Join { get; protected set; }

        /// <summary>The condition, with its values added to the parameters; null when it is no condition.</summary>
        public abstract string RenderCondition(DBParameterCollection parameters);

        /// <summary>The sort term; null when it is no sort term.</summary>
        public virtual string RenderOrderBy()
        {
            return null;
        }
    }
}
