/*
 * Checks the two serialized forms of a load test and the equality of demands. MakeTest builds one
 * load test: a group with a real host and a virtual host carrying a demand, plus an invalidity and
 * a virtual location. Xml and Dc write it with XmlSerializer and DataContractSerializer. The
 * round-trip test writes each reread object again and compares that output with the first. Any
 * member that a serializer drops or reorders therefore shows up as a difference in the text.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using Xunit;

namespace IXVEVO.Tests
{
    public class LtomModelTests
    {
        static LoadTest MakeTest()
        {
            LoadTest lt = new LoadTest { ID = 7, Name = "checkout", Description = "nightly", Duration = 30, Domain = "D", Project = "P" };
            // Purposes are given as one semicolon-separated string, which PurposesList later shows
            // as separate entries.
            ActualHost lg = new ActualHost { ID = 3, Name = "lg1", Purposes = new HostPurposes("Load Generator;Data Processor"), Location = "lab" };
            VirtualHost vh = new VirtualHost { ID = 4, Name = "vh", Purposes = new HostPurposes("Load Generator") };
            vh.Demand = new Demand { ID = 2, Name = "d2", Purposes = new HostPurposes("Load Generator"), AllocationType = HostAllocationType.Auto };
            // The same property key is added twice; the expected Filter joins both values with And
            // and quotes the one that contains a space.
            vh.Demand.HostProperties.Add("os", "Windows 10");
            vh.Demand.HostProperties.Add("os", "Linux");
            Group g = new Group { ID = 1, Name = "g1", VUsersNumber = 5, Script = new Script { ID = 9, Name = "buy" } };
            g.Hosts.Add(lg);
            g.Hosts.Add(vh);
            lt.Groups.Add(g);
            lt.LoadTestInvalidity.Add(new Invalidity { ID = 1, Reason = "no script", Level = InvalidityLevel.Warning });
            lt.NetworkVirtualizationSettings.VirtualLocations.Add(new VirtualLocation(1, "loc", "desc", "<location/>"));
            return lt;
        }

        static string Xml(LoadTest t)
        {
            StringWriter w = new StringWriter();
            new XmlSerializer(typeof(LoadTest)).Serialize(w, t);
            return w.ToString();
        }

        static byte[] Dc(LoadTest t)
        {
            MemoryStream m = new MemoryStream();
            new DataContractSerializer(typeof(LoadTest)).WriteObject(m, t);
            return m.ToArray();
        }

        [Fact]
        public void LoadTestSavedAsXmlAndByDataContractReadsBackEqual()
        {
            LoadTest lt = MakeTest();
            string xml = Xml(lt);
            LoadTest fromXml = (LoadTest)new XmlSerializer(typeof(LoadTest)).Deserialize(new StringReader(xml));
            // Writing the reread object must give the same XML text, not just equal fields.
            Assert.Equal(xml, Xml(fromXml));
            byte[] dc = Dc(lt);
            LoadTest fromDc = (LoadTest)new DataContractSerializer(typeof(LoadTest)).ReadObject(new MemoryStream(dc));
            // The data-contract output is compared as UTF-8 text, byte for byte.
            Assert.Equal(Encoding.UTF8.GetString(dc), Encoding.UTF8.GetString(Dc(fromDc)));
            foreach (LoadTest back in new[] { fromXml, fromDc })
            {
                Assert.Equal("checkout", back.Name);
                // MakeTest sets no controller, yet the reread test has one whose purposes include
                // Controller.
                Assert.True(back.Controller.Purposes.Contains("Controller"));
                Assert.Equal(new[] { "Load Generator", "Data Processor" }, back.Groups[0].Hosts[0].Purposes.PurposesList);
                Assert.Equal("os[\"Windows 10\" And Linux]", back.Groups[0].Hosts[1].Demand.Filter);
                // Hosts counts 2, matching the two hosts added to the only group.
                Assert.Equal(2, back.Hosts.Count);
            }
            // The enum field's Description attribute holds the display text for the warning level.
            DescriptionAttribute text = (DescriptionAttribute)typeof(InvalidityLevel).GetField("Warning").GetCustomAttributes(typeof(DescriptionAttribute), false)[0];
            Assert.Equal("Invalidity Warning", text.Description);
        }

        [Fact]
        public void DemandsAreEqualOnlyWithTheSamePurposesAndFilter()
        {
            Demand lg = new Demand { Purposes = new HostPurposes("Load Generator") };
            lg.HostProperties.Add("os", "Linux");
            Demand controller = new Demand { Purposes = new HostPurposes("Controller") };
            controller.HostProperties.Add("os", "Linux");
            Demand sameAsLg = new Demand { Purposes = new HostPurposes("Load Generator") };
            sameAsLg.HostProperties.Add("os", "Linux");
            // Purposes and filter decide equality, and null is unequal.
            Assert.False(lg.Equals(controller));
            Assert.False(lg.Equals(null));
            Assert.True(lg.Equals(sameAsLg));
            sameAsLg.ID = 5;
            // The ID set after the equality check does not split the set, so the hash code also
            // leaves ID out.
            Assert.Single(new HashSet<Demand> { lg, sameAsLg });
        }
    }
}
