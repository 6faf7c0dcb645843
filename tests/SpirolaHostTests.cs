using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Base_Lib.DB;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.Intervention.BOL.Session;
using BelviVex.Intervention.DAL;
using SpirolaDataProviderBase.DB;
using Xunit;

namespace SyroLia.Tests
{
    /// <summary>BelviVex's screens for the main application, as examples/SpirolaHost runs them on its admin database.</summary>
    [Collection("SyroLia main window")]
    public class SpirolaHostTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "syrolia-spirola-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        [Fact]
        public void TemplateAdminDB_HoldsOnePlanSchemaWithItsPredefinedCategories_OneQuestSchema_AndThePredefinedDataTypes()
        {
            string admin = Path.Combine(_folder, "Template Files", "SPIROLA_Admin.mdb");
            RequestFiles.CreateAdminDatabaseFile(admin);

            // The designers load both schemas from it (first: the connections keep what they read of the file).
            DBConnectionOptions options = DBConnectionOptions.CreateMSAccessDBConnOptions(admin);
            Assert.Equal("Default Intervention Plan Sample", IntervPlanQuestDao.LoadIntervPlanQuestSchema(options,
                SpirolaDBConnection.DatabaseType.SpirolaAdminDB, SessionRequestsType.IntervPlanAllCategories, true).SchemaName);
            Assert.Equal("Medical Questionnaire", IntervPlanQuestDao.LoadIntervPlanQuestSchema(options,
                SpirolaDBConnection.DatabaseType.SpirolaAdminDB, SessionRequestsType.QuestionnaireRequests, true).SchemaName);

            Assert.Equal(1, SyroLiaJobsTests.Query(admin, "SELECT * FROM IntervPlanSchema").Rows.Count);
            Assert.Equal(1, SyroLiaJobsTests.Query(admin, "SELECT * FROM QuestSchema").Rows.Count);
            IEnumerable<long> level1 = ((IEnumerable<IntervPlanQuestCategorySchema>)IntervPlanSchema.TemplateIntervPlanSchema.RootCategorySchema)
                .Select(c => c.CategorySchemaID);
            Assert.Equal(level1.OrderBy(id => id), SyroLiaJobsTests.Query(admin, "SELECT Id FROM IntervPlanCategory1_Schema ORDER BY Id")
                .Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["Id"])));
            CustomDataTypes predefined = new CustomDataTypes();
            predefined.LoadPredefinedCustomDataTypes();
            DataTable types = SyroLiaJobsTests.Query(admin, "SELECT Id FROM DataTypes");
            Assert.All(Enumerable.Range(0, predefined.DataTypes.Count), i =>
                Assert.Single(types.Select("Id=" + predefined.DataTypes.GetItemAt(i).Id)));
            Assert.Single(SyroLiaJobsTests.Query(admin, "SELECT Id FROM ListItems WHERE Id=" + CustomDataTypes.YES_LIST_ITEM.Id).Rows.Cast<DataRow>());
        }
    }
}
