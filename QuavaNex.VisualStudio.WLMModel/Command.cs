/*
 * Describes one command by an id, a display name and an option value, or a named group of child
 * commands. The two-argument constructor stores an empty string as the option rather than null.
 * The list constructor gives every group the same private DIR_CMD id. Only commands built with a
 * child list have non-null Children. Sorting goes through IComparable alone, by name.
 */
using System;
using System.Collections.Generic;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class Command : IComparable
    {
        #region Fields

        public const string ASSOCWS_CMD = "##ASSOCWS";
        public const string ASSOCCURRWS_CMD = "##ASSOCCURWS";
        public const string RMWSASSOC_CMD = "#RMWSASSOC";
        public const string OPENRELWS_CMD = "##OPENRELWS";
        public const string DOWNLOADDOC_CMD = "##DOWNLOADDOC";
        public const string UPLOADDOC_CMD = "##UPLOADDOC";
        public const string DOCLOCK_CMD = "##DOCLOCK";
        public const string DOCUNLOCK_CMD = "##DOCUNLOCK";
        public const string GETWF_CMD = "##GETWF";
        public const string VIEWPROMOTION_CMD = "##VIEWPROMOTION";
        public const string VIEWCURRENTDIFF_CMD = "##VIEWCURRENTDIFF";
        public const string CHECKDELIVAVAILABILITY_CMD = "##CHECKDELIVAVAILABILITY";
        public const string DSXNATIVE_CMD = "##DSXNATIVE";
        /// <summary>
        /// Used only as the id of commands built from a child list, so a group is recognised by Id
        /// == DIR_CMD.
        /// </summary>
        private const string DIR_CMD = "##DIR";
        public const string OPENINWB = "##OPENINWB";

        private readonly string _name;
        private readonly string _id;
        private readonly object _option;
        /// <summary>
        /// Null unless the list constructor was used; the list is stored by reference, so later
        /// changes to it show up here.
        /// </summary>
        private readonly List<Command> _childrenCmd;

        #endregion Fields

        #region Constructors

        public Command(string id, string name, object option)
        {
            _name = name;
            _id = id;
            _option = option;
        }

        public Command(string id, string name) : this(id,name,"")
        {
        }


        /// <summary>
        /// Chains through the two-argument constructor, so a group also gets "" as its option.
        /// </summary>
        public Command(string name, List<Command> childrenCmd)
            : this(DIR_CMD, name)
        {
            _childrenCmd = childrenCmd;
        }

        #endregion Constructors

        #region Properties

        
        public string Name
        {
            get { return _name; }
        }

        public string Id
        {
            get { return _id; }
        }

        public object Option
        {
            get { return _option; }
        }

        public List<Command> Children
        {
            get { return _childrenCmd; }
        }

        #endregion Properties

        #region Methods


        /// <summary>
        /// Implemented explicitly, so it is reached only through IComparable, e.g. by
        /// List&lt;Command&gt;.Sort() with the default comparer. The ordinal comparison is case
        /// sensitive: "Zeta" sorts before "alpha" because uppercase letters have lower code points.
        /// Null or a non-Command argument returns 1, placing this command after it.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            Command cmd = obj as Command;
            if (cmd == null)
                return 1;

            return string.Compare(Name, cmd.Name, StringComparison.Ordinal);
        }

        #endregion Methods
    }
}
