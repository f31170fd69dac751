/*
 * Tests the analysis of production traffic: per-application measurements built from CSV rows,
 * coverage filtering and grouping, detection of repeated page blocks, sessionless traffic sizing,
 * percentage rounding and the template configuration XML. ReadCsv binds each header to the
 * property whose DataFieldName attribute has that name. BuildApplication feeds action and
 * transaction rows into an Application over a 600 second window. It calls FinalizeCalculations
 * before anything is read. Each test instance creates a unique temp folder and deletes it in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using IXVEVO.PC.Common.Attributes;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.PAL.Model.Data;
using Xunit;
using Action = IXVEVO.PC.PAL.Model.Data.Action;

namespace IXVEVO.Tests
{
    public class PalModelTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "pal-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The CSV time stamps are Unix seconds; Epoch turns them into UTC dates for the
        /// application's window.
        /// </summary>
        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public PalModelTests() { Directory.CreateDirectory(_dir); }
        public void Dispose() { Directory.Delete(_dir, true); }

        // Reads a traffic CSV the way the data source binds it: header text = [DataFieldName].
        List<T> ReadCsv<T>(string text, out string[] headers) where T : new()
        {
            string path = Path.Combine(_dir, typeof(T).Name + ".csv");
            File.WriteAllText(path, text);
            string[] lines = File.ReadAllLines(path);
            // Headers come from the first line, and cells are split on bare commas, so no value
            // may itself contain a comma.
            headers = lines[0].Split(',');
            // Only properties carrying a DataFieldName attribute are bound, keyed by the
            // attribute's name; a header with no such property makes the dictionary lookup throw
            // KeyNotFoundException.
            var props = typeof(T).GetProperties()
                .Select(p => new { p, a = (DataFieldNameAttribute)p.GetCustomAttributes(typeof(DataFieldNameAttribute), false).FirstOrDefault() })
                .Where(x => x.a != null).ToDictionary(x => x.a.Name, x => x.p);
            var rows = new List<T>();
            foreach (string line in lines.Skip(1))
            {
                T row = new T();
                string[] cells = line.Split(',');
                for (int i = 0; i < headers.Length; i++)
                    props[headers[i]].SetValue(row, Convert.ChangeType(cells[i], props[headers[i]].PropertyType, CultureInfo.InvariantCulture));
                rows.Add(row);
            }
            return rows;
        }

        Application BuildApplication()
        {
            string[] actionHeaders, transactionHeaders;
            // The rows are home twice, cart twice, one page at 1700000900, past the window end,
            // and one with page id -1; the last two are expected to be left out.
            List<Action> actions = ReadCsv<Action>(
                "ApplicationName,TimeStamp,TimePeriod,PAGE_ID,PAGE,TotalAvailableHits,ActiveSessions,AverageResponseTime,MaxResponseTime,MinResponseTime,SumOfSquaresResponseTime\n" +
                "shop,1700000000,300,1,home,100,10,1.0,3,0.5,150\n" +
                "shop,1700000300,300,1,home,200,20,2.5,4,1,1400\n" +
                "shop,1700000000,300,2,cart,60,6,2,2,2,240\n" +
                "shop,1700000300,300,2,cart,40,4,2,2,2,160\n" +
                "shop,1700000900,300,3,late,1000,50,1,1,1,1000\n" +
                "shop,1700000000,300,-1,unknown,500,5,1,1,1,500", out actionHeaders);
            List<Transaction> transactions = ReadCsv<Transaction>(
                "TransactionId,TransactionName,TimeStamp,TimePeriod,TotalAvailableHits,NetAverageResponseTime\n" +
                Guid.NewGuid() + ",home,1700000000,300,100,4", out transactionHeaders);
            // The window runs from 1700000000 to 1700000600, 600 seconds, which covers two 300
            // second periods.
            var app = new Application(Epoch.AddSeconds(1700000000), Epoch.AddSeconds(1700000600)) { Name = "shop" };
            app.AddActions(actions, actionHeaders);
            app.PopulateTransactions(transactions, transactionHeaders);
            app.FinalizeCalculations();
            return app;
        }

        [Fact]
        public void ProductionTrafficBecomesPerApplicationStatistics()
        {
            Application app = BuildApplication();

            BaseMeasurement home = app.GetMeasurement("home");
            // Runs is the sum of the hits in the two periods: 100 + 200.
            Assert.Equal(300, home.Runs);
            Assert.Equal(0.5, home.AverageTPS, 6);                // 300 hits over the 600 s period
            // MaxTPS is the busier period's 200 hits over its 300 seconds.
            Assert.Equal(200 / 300.0, home.MaxTPS, 6);
            Assert.Equal(15, home.ActiveSessions, 6);             // (10*300 + 20*300) / 600
            Assert.Equal(2.0, home.AverageResponseTime, 6);       // hit-weighted (100*1 + 200*2.5) / 300
            Assert.Equal(4, home.MaxResponseTime);
            Assert.Equal(0.5, home.MinResponseTime);
            Assert.Equal(new[] { 100, 200 }, app.GetTimeBasedData("home").Select(t => t.Runs));
            Assert.Null(app.GetMeasurement("late"));              // outside the period
            Assert.Null(app.GetMeasurement("unknown"));           // negative page id

            // The transaction that shares an action's name is renamed; shares are over all items.
            Assert.Equal(4, app.GetMeasurement("(Transaction) home").AverageResponseTime);
            // Shares count the transaction too: home's 300 of the 500 hits across home, cart and
            // the transaction's 100 give 60, and cart's 100 give 20.
            Assert.Equal(60, app.GetMeasurementValue("home", "Hits Distribution", MeasurementValueType.Total), 6);
            Assert.Equal(20, app.GetMeasurementValue("cart", "Hits Distribution", MeasurementValueType.Total), 6);
            Assert.Contains("TPS", app.GetMeasurementTypes());
            // Page and net transaction columns both give "Response Time"; gross columns their own name.
            var aggregators = new[] { MeasurementValueType.Average, MeasurementValueType.Maximum, MeasurementValueType.Minimum, MeasurementValueType.StdDeviation };
            Assert.Equal(aggregators, app.GetMeasurementAggregators("Response Time"));
            Assert.Equal(aggregators, BaseMeasurement.GetMeasurmentsNames(new[] { "GrossAverageResponseTime", "GrossMaxResponseTime", "GrossMinResponseTime", "GrossSumOfSquaresResponseTime" })
                .Where(n => n.Item1 == "Response Time (including think time)").Select(n => n.Item2).ToArray());
        }

        [Fact]
        public void HitsCoverageFilterAndGroupsDecideTheMeasurementNames()
        {
            Application app = BuildApplication();
            // A coverage of 0.7 keeps only home; afterwards its hits distribution reads 100, so
            // the shares are taken over the kept names alone.
            Assert.Equal(new[] { "home" }, app.GetMeasurementNames(Tuple.Create(0.7, new HashSet<string>())));
            Assert.Equal(100, app.GetMeasurementValue("home", "Hits Distribution", MeasurementValueType.Total), 6);
            // A name listed in the set is kept even though coverage alone would drop it.
            Assert.Equal(new[] { "home", "cart" }, app.GetMeasurementNames(Tuple.Create(0.7, new HashSet<string> { "cart" })));
            // A coverage above 1 is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => app.GetMeasurementNames(Tuple.Create(1.5, new HashSet<string>())));

            BaseMeasurement home = app.GetMeasurement("home"), cart = app.GetMeasurement("cart");
            // Pooled mean: each average TPS weighted by its runs and divided by the 400 runs in
            // total.
            double mean = (home.AverageTPS * home.Runs + cart.AverageTPS * cart.Runs) / 400;
            // Pooled sum of squares: each variance times runs minus one, plus each mean's squared
            // distance from the pooled mean times its runs; dividing by 399 gives the sample
            // standard deviation.
            double sumOfSquares = (home.Runs - 1) * home.StdTPS * home.StdTPS + (cart.Runs - 1) * cart.StdTPS * cart.StdTPS
                + home.Runs * Math.Pow(home.AverageTPS - mean, 2) + cart.Runs * Math.Pow(cart.AverageTPS - mean, 2);
            var group = new Group { Name = "browse", Regex = "^(home|cart)$", GroupType = DataType.Production };
            // The testing group that matches everything leaves no trace in the names checked
            // below; only the Production group takes effect here.
            app.GroupMeasurments(new[] { group, new Group { Name = "test", Regex = ".*", GroupType = DataType.Testing } }, DataType.Production);
            Assert.Equal(400, app.GetMeasurement("browse").Runs);
            // Runs weigh the pooled mean and standard deviation.
            Assert.Equal(mean, app.GetMeasurement("browse").AverageTPS, 9);
            Assert.Equal(Math.Sqrt(sumOfSquares / 399), app.GetMeasurement("browse").StdTPS, 9);
            // home and cart are replaced by browse, while the renamed transaction stays as it was.
            Assert.Equal(new[] { "(Transaction) home", "browse" }, app.GetNotFilteredMeasurementNames().OrderBy(n => n));
        }

        [Fact]
        public void FlowFinderFindsRepeatedBlocksWithFullIntPageIds()
        {
            // Page ids 256 apart must not share an edge key in the suffix tree.
            Func<int[], ScenarioFlow> flow = pages => new ScenarioFlow { Pages = pages.Select(p => p * 256).ToArray() };
            var flows = new Dictionary<int, ScenarioFlow>
            {
                { 1, flow(new[] { 1, 2, 3, 4 }) }, { 2, flow(new[] { 1, 2, 3, 5 }) }, { 3, flow(new[] { 6, 1, 2, 3, 1, 2, 3 }) },
            };
            List<ActionBlock> blocks = new BlockFinder().FindBlocks(flows);

            ActionBlock first = blocks.Single(b => b.Id == 1);
            // Block 1 is the shared run of pages 1, 2 and 3, scaled by 256.
            Assert.Equal(new[] { 256, 512, 768 }, first.Pages);
            // In flow 3 this block starts at indexes 1 and 4.
            Assert.Equal(new[] { 1, 4 }, first.ContainingFlows[3]);
            Assert.Equal(4, blocks.Count);
            foreach (var f in flows.Values)   // each flow is its run of blocks
                Assert.Equal(f.Pages, f.RunLogicBlocks.SelectMany(r => Enumerable.Repeat(blocks.Single(b => b.Id == r.ActionId).Pages, r.Count).SelectMany(p => p)));
            // Flow 3 ends with block 1 twice in a row, recorded as a single entry with a count of
            // 2.
            Assert.Equal(2, flows[3].RunLogicBlocks.Last().Count);

            // Blocks that share a first page: the one picked on a later page starts where the
            // shared page was, and the shorter one is picked where the longer one stops matching.
            flows = new Dictionary<int, ScenarioFlow> { { 1, flow(new[] { 3, 2, 4 }) }, { 2, flow(new[] { 3, 3 }) } };
            blocks = new BlockFinder().FindBlocks(flows);
            Assert.Equal(new[] { 768, 768 }, blocks.Single(b => b.Id == flows[2].RunLogicBlocks.Single().ActionId).Pages);
            Assert.Equal(flows[1].Pages, flows[1].RunLogicBlocks.SelectMany(r => blocks.Single(b => b.Id == r.ActionId).Pages));
            foreach (ActionBlock block in blocks)
                foreach (var starts in block.ContainingFlows)
                    Assert.All(starts.Value, start => Assert.Equal(block.Pages, flows[starts.Key].Pages.Skip(start).Take(block.Pages.Length)));
            // Matches may overlap: 1, 2, 1 is found at index 0 and again at index 2.
            Assert.Equal(new[] { 0, 2 }, BlockFinder.StartingIndex(new[] { 1, 2, 1, 2, 1 }, new[] { 1, 2, 1 }));
        }

        [Fact]
        public void TrafficSizesVusersAndPacing()
        {
            string tsv = Path.Combine(_dir, "sessionless.txt");
            // Tab-separated rows give link id, url, hit count and average milliseconds, after a
            // header line that starts with #.
            File.WriteAllText(tsv, "# link\turl\tcount\tavg ms\n1\t/home\t600\t120\n2\t/api\t300\t80.4\n7\t/img\t100\t10\n9\t/rare\t1\t5\n");
            var pages = new Dictionary<int, ScenarioPage> { { 1, new ScenarioPage { Url = "/home", AverageResponseTimeInMilliseconds = 200 } } };
            TrafficAnalyzer.JoinSessionlessTraffic(tsv, pages);
            // Page 1 already existed, so it gains its count of 600 but keeps its own 200 ms.
            Assert.Equal(200, pages[1].AverageResponseTimeInMilliseconds);
            Assert.Equal(600, pages[1].SessionlessCount);
            // Page 2 is added from the file with its 80.4 ms stored as 80.
            Assert.Equal(80, pages[2].AverageResponseTimeInMilliseconds);

            int pacing;
            Assert.Equal(3, TrafficAnalyzer.GetSessionlessVuserAmount(pages, 3600, out pacing));   // 1000 hits (page 9 rounds to 0%)
            Assert.Equal(10, pacing);
            // Over a duration ten times longer the same traffic needs one Vuser, with a pacing of
            // 36.
            Assert.Equal(1, TrafficAnalyzer.GetSessionlessVuserAmount(pages, 36000, out pacing));
            Assert.Equal(36, pacing);

            List<SessionlessGroup> groups = TrafficAnalyzer.GetSessionlessGroups(pages, 3600);
            // Pages 1, 2 and 7 form the first group and the rare page 9 a group of its own, with
            // one Vuser and a pacing equal to the whole 3600 s.
            Assert.Equal(new[] { 1, 2, 7 }, groups[0].Pages);
            Assert.Equal(new[] { 9 }, groups[1].Pages);
            Assert.Equal(new[] { 3, 10, 1, 3600 }, new[] { groups[0].Vusers, groups[0].Pacing, groups[1].Vusers, groups[1].Pacing });

            // 200 + 80 ms of pages and 3000 ms of think time per iteration, in a 60 s scenario.
            var light = new ScenarioFlow { Pages = new[] { 1, 2 }, ThinkTimes = new[] { 1000d, 2000d }, Iterations = 10 };
            var heavy = new ScenarioFlow { Pages = new[] { 1, 2 }, ThinkTimes = new[] { 1000d, 2000d }, Iterations = 100 };
            Assert.Equal(new[] { 1, 3, 5, 0 }, new[] { TrafficAnalyzer.GetFlowVusers(light, pages, 60), TrafficAnalyzer.GetFlowPacing(light, pages, 60),
                TrafficAnalyzer.GetFlowVusers(heavy, pages, 60), TrafficAnalyzer.GetFlowPacing(heavy, pages, 60) });

            // Shares are 0.5, 0.1, 0.3 and 0.15, and the second flow is marked not visible.
            var flows = new[] { 0.5, 0.1, 0.3, 0.15 }.Select((c, i) => new ScenarioFlow { CoveragePercentageUnrounded = c, IsVisible = i != 1 }).ToList();
            Assert.Equal(3, TrafficAnalyzer.GetFlowsInFilter(70, flows).Count);
        }

        [Theory]
        [InlineData(new[] { 0.335, 0.335, 0.33 }, new[] { 34, 33, 33 })]
        [InlineData(new[] { 0.5994, 0.2997, 0.0999, 0.001 }, new[] { 60, 30, 10, 0 })]
        public void RoundPercentGivesLeftoverPointsToLargestRemainders(double[] shares, int[] expected)
        {
            // Shares are floored to whole percents and the missing points go to the largest
            // remainders: 59.94, 29.97, 9.99 and 0.1 floor to 97, and the three leftover points go
            // to the .99, .97 and .94 remainders.
            Assert.Equal(expected, TrafficAnalyzer.GetRoundPercent(shares.ToList()));
        }

        [Fact]
        public void TemplateConfigurationXmlIsReadAndWritten()
        {
            // The is* flags decide each variable's Type: password with username gives Password,
            // host with frequency gives Host, and no flags give NA.
            const string xml = "<SiSTemplatesConfig><SiSServers host=\"sis1\"><template><pathname>t/a.tpl</pathname>" +
                "<exportedBinaryName>a.bin</exportedBinaryName><description>d</description><tagList><tag><name>web</name><description>w</description></tag></tagList>" +
                "<variableList><variable isPassword=\"true\" isUsername=\"true\" order=\"2\"><name>pw</name><displayName>P</displayName></variable>" +
                "<variable isHost=\"true\" isFrequency=\"true\" order=\"1\"><name>h</name></variable><variable order=\"3\"><name>x</name></variable></variableList>" +
                "</template></SiSServers><SiSServers host=\"sis2\" /></SiSTemplatesConfig>";
            var serializer = new XmlSerializer(typeof(SiSTemplatesConfig));
            var config = (SiSTemplatesConfig)serializer.Deserialize(new StringReader(xml));

            Assert.Equal(new[] { "sis1", "sis2" }, config.SiSServers.Select(s => s.SiSHost));
            Template template = config.SiSServers[0].Template;
            // The exportedBinaryName element maps to FileName and pathname to TemplatePath.
            Assert.Equal("a.bin", template.FileName);
            Assert.Equal("web", template.Tags.Single().Name);
            Assert.Equal(new[] { VariableType.Password, VariableType.Host, VariableType.NA }, template.Variables.Select(v => v.Type).ToArray());

            var written = new StringWriter();
            serializer.Serialize(written, config);
            var again = (SiSTemplatesConfig)serializer.Deserialize(new StringReader(written.ToString()));
            // Writing and rereading keeps each variable's order attribute, in document order 2, 1,
            // 3.
            Assert.Equal(new[] { 2, 1, 3 }, again.SiSServers[0].Template.Variables.Select(v => v.Order));
            Assert.Equal("t/a.tpl", again.SiSServers[0].Template.TemplatePath);
        }
    }
}
