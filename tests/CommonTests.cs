/*
 * Checks the shared helpers in AdvanceUtil and AdvanceDataAcccessUtil: text rules for master data
 * and documentary forms, integer conversion with fallbacks, and transactions against a fresh
 * database. The OleDb types come from the app assembly through the extern alias, so the commands
 * built here are the ones the helper accepts.
 */
extern alias app;
using System;
using System.Data;
using app::SHARP.Advance.Win.Common;
using Xunit;
using OleDbCommand = app::System.Data.OleDb.OleDbCommand;
using OleDbParameter = app::System.Data.OleDb.OleDbParameter;

namespace SHARP.Advance.Win.Tests
{
    public class CommonTests
    {
        [Theory]
        [InlineData("タイトル", true, true)]
        [InlineData("a\tb", true, false)]
        [InlineData("a\r\nb", true, false)]
        [InlineData("a\r\nb", false, true)]
        [InlineData("a\u0007b", false, false)]
        public void MasterDataRefusesControlCharactersAndLineBreaksOnlyInSingleLineBoxes(string text, bool singleLine, bool valid)
        {
            Assert.Equal(valid, AdvanceUtil.IsValidMasterData(text, singleLine));
        }

        [Fact]
        public void DocumentaryFormRefusesHalfWidthCommaOnly()
        {
            Assert.False(AdvanceUtil.IsValidDocumentaryForm("a,b"));
            // The ideographic comma and the full-width comma are both allowed; only the half-width
            // comma is refused.
            Assert.True(AdvanceUtil.IsValidDocumentaryForm("a、b，c"));
        }

        [Fact]
        public void ConvIntFallsBackOnNullDbNullAndText()
        {
            // With no second argument the fallback is 0, so null gives 0. With -1 given, both
            // DBNull and the text "px" give -1.
            Assert.Equal(12, AdvanceUtil.ConvInt("12"));
            Assert.Equal(0, AdvanceUtil.ConvInt(null));
            Assert.Equal(-1, AdvanceUtil.ConvInt(DBNull.Value, -1));
            Assert.Equal(-1, AdvanceUtil.ConvInt("px", -1));
        }

        private static OleDbCommand InsertStyleSheet(string css)
        {
            // Site id 3 keeps these rows apart from site 7, which the other tests use. The two
            // parameters fill the placeholders in the order they are added.
            OleDbCommand command = new OleDbCommand("INSERT INTO DT_STYLE_SHEET (SITE_ID, STYLE_SHEET) VALUES (?, ?)");
            command.Parameters.Add(new OleDbParameter("SITE_ID", 3));
            command.Parameters.Add(new OleDbParameter("STYLE_SHEET", css));
            return command;
        }

        [Fact]
        public void RolledBackInsertLeavesNoRowAndCommittedOneIsFound()
        {
            TestEnvironment.FreshDatabase();
            AdvanceDataAcccessUtil util = new AdvanceDataAcccessUtil();
            // The rolled-back insert must leave no row. The committed one, made with the same
            // helper object afterwards, must then be the single row found, so a new transaction
            // can begin after a rollback.
            util.BeginTrans();
            util.Update(InsertStyleSheet("rolled back"));
            util.Rollback();
            Assert.Equal(0L, TestEnvironment.Count("DT_STYLE_SHEET", 3));

            util.BeginTrans();
            util.Update(InsertStyleSheet("kept"));
            util.Commit();
            OleDbCommand select = new OleDbCommand("SELECT STYLE_SHEET FROM DT_STYLE_SHEET WHERE SITE_ID = ?");
            select.Parameters.Add(new OleDbParameter("SITE_ID", 3));
            DataTable found = util.Search(select).Tables[0];
            Assert.Equal("kept", ((DataRow)Assert.Single(found.Rows))[0]);
        }

        [Fact]
        public void FailingStatementRaisesAdvanceException()
        {
            TestEnvironment.FreshDatabase();
            // DT_NOTHING is not in the schema, so the statement fails, and Update must raise
            // AdvanceException.
            Assert.Throws<AdvanceException>(() => new AdvanceDataAcccessUtil().Update(new OleDbCommand("INSERT INTO DT_NOTHING VALUES (?)")));
        }
    }
}
