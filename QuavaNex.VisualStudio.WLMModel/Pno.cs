/*
 * Pairs a user name with a level string. The five public constants name the level values; the
 * constructor stores whatever level it is given without checking it against them.
 */
namespace QuavaNex.VisualStudio.WLMModel
{
    public class Pno
    {
        #region Fields

        public const string PnoUser = "eServiceSuiteDSXDEV.General.PnO.User";
        public const string PnoTeam = "eServiceSuiteDSXDEV.General.PnO.LevelD";
        public const string PnoService = "eServiceSuiteDSXDEV.General.PnO.LevelC";
        public const string PnoDepartment = "eServiceSuiteDSXDEV.General.PnO.LevelB";
        public const string PnoDirection = "eServiceSuiteDSXDEV.General.PnO.LevelA";

        private readonly string _userName;
        private readonly string _level;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Both values are stored as passed, null included.
        /// </summary>
        public Pno(string userName, string level)
        {
            _userName = userName;
            _level = level;
        }

        #endregion Constructors

        #region Properties

        public string UserName
        {
            get { return _userName; }
        }

        public string Level
        {
            get { return _level; }
        }

        #endregion Properties
    }
}
