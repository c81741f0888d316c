/*
 * Reads version numbers from DT_VERSION. SelectSiteVersion runs a parameterised SELECT of
 * MAJOR_VERSION, MINOR_VERSION and RELEASE_VERSION for one ORDER_ID and returns the DataSet
 * produced by the data-access helper. B0201.GetMakeVersion calls it with SITE_ORDER_ID.
 */
using System;
using System.Data.OleDb;
using System.Data;
using SHARP.Advance.Win.Common;

namespace SHARP.Advance.Win.SiteCreated.DAO {
    class B0201VersionDataAccess {
        private DataTable VersionDataTable = new DataTable();

        #region 定数

        #region 数値

        protected static int COLUMNS_NUMBER = 20;

        /// <summary>ORDER_ID(Integer：Max4桁)</summary>
        public static String COLUMN_ORDER_ID = "ORDER_ID";

        /// <summary>MAJOR_VERSION(Integer：Max8桁)</summary>
        public static String COLUMN_MAJOR_VERSION = "MAJOR_VERSION";

        /// <summary>MINOR_VERSION(Integer：Max4桁)</summary>
        public static String COLUMN_MINOR_VERSION = "MINOR_VERSION";

        /// <summary>RELEASE_VERSION(Integer：Max8桁)</summary>
        public static String COLUMN_RELEASE_VERSION = "RELEASE_VERSION";

        /// <summary>ORDER_ID(Integer：Max4桁)</summary>
        public static OleDbType TYPE_ORDER_ID = OleDbType.Integer;

        /// <summary>MAJOR_VERSION(Integer：Max8桁)</summary>
        public static OleDbType TYPE_MAJOR_VERSION = OleDbType.Integer;

        /// <summary>MINOR_VERSION(Integer：Max4桁)</summary>
        public static OleDbType TYPE_MINOR_VERSIONN = OleDbType.Integer;

        /// <summary>RELEASE_VERSION(Integer：Max8桁)</summary>
        public static OleDbType TYPE_RELEASE_VERSION = OleDbType.Integer;

        /// <summary>
        /// This is the order ID that B0201.GetMakeVersion passes, so the site's version row is the
        /// one whose ORDER_ID is 1.
        /// </summary>
        public static int SITE_ORDER_ID = 1;
        #endregion

        #endregion

        public DataSet SelectSiteVersion(int order_id) {
            #region SQL文

            string selectSqlStr =
            " SELECT "
            + "       MAJOR_VERSION,"
            + "       MINOR_VERSION,"
            + "       RELEASE_VERSION "
            + " FROM "
            + "       DT_VERSION "
            + " WHERE ORDER_ID = ? ";

            #endregion

            AdvanceDataAcccessUtil dataUtil = new AdvanceDataAcccessUtil();


            OleDbCommand command = new OleDbCommand(selectSqlStr);
            // The single "?" is bound by position to this parameter, which is typed as OLE DB
            // Integer and carries order_id as its value.
            command.Parameters.Add(COLUMN_ORDER_ID, TYPE_ORDER_ID).Value = order_id;

            // No row count check is made here, so a caller gets the DataSet as Search returns it,
            // even when no row has the given ORDER_ID.
            return dataUtil.Search(command);


        }



    }
}
