/*
 * Holds a scheduler as an id, a name and an XML document in Data, and LoadTest keeps one in its
 * Scheduler property. The fields carry DataMember for DataContract serialization, and the public
 * properties serve XmlSerializer. Nothing here parses or checks Data, so whatever string a caller
 * assigns is kept as is, including null.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace IXVEVO.PC.LTOM.Model
{
    /// <summary>
    /// Represents Scheduler
    /// </summary>
    [Serializable]
    [XmlRoot("scheduler")]
    [DataContract]
    public class Scheduler : IBasicProperties
    {
        #region Members
        /// <summary>
        /// _name starts null, while the default Data names its scheduler Schedule 1. The field and
        /// the XML are not linked, so either can change without the other.
        /// </summary>
        [DataMember]
        private int _id;
        [DataMember]
        private string _name;
        /// <summary>
        /// The default Data is a complete scheduler document, so a Scheduler that is never assigned
        /// Data still carries one. It starts immediately and defines a single scheduler, ID 1,
        /// selected by CurrentSchedulerId and of type Global. Both the global block and the one
        /// group block ramp up in batches of Count 2 every Interval 15 up to TotalVusersNumber 10,
        /// hold with RunFor 300, then ramp all down in batches of Count 5 every Interval 30. Each
        /// step starts on the previous action. The two blocks are separate copies, so editing one
        /// leaves the other unchanged.
        /// </summary>
        [DataMember]
        private string _data 
            = ("<?xml version='1.0' encoding='utf-8'?>" +
           "  <LoadTest>" +
           "    <Schedulers>" +
           "      <CurrentSchedulerId>1</CurrentSchedulerId>" +
           "      <StartMode>" +
           "        <StartModeType>Immediately</StartModeType>" +
           "        <StartModes>" +
           "          <Immediately />" +
           "          <DelayAfterLTStart>0</DelayAfterLTStart>" +
           "          <StartAt>2008-05-29T15:18:53.3555711+03:00</StartAt>" +
           "        </StartModes>" +
           "      </StartMode>" +
           "      <Scheduler ID='1'>" +
           "        <Name>Schedule 1</Name>" +
           "        <Manual>" +
           "          <SchedulerType>Global</SchedulerType>" +
           "          <Global>" +
           "            <Scheduling>" +
           "              <IsDefaultScheduler>true</IsDefaultScheduler>" +
           "              <DynamicScheduling>" +
           "                <RampUp>" +
           "                  <StartCondition>" +
           "                    <PrevAction />" +
           "                  </StartCondition>" +
           "                  <Batch>" +
           "                    <Count>2</Count>" +
           "                    <Interval>15</Interval>" +
           "                  </Batch>" +
           "                  <TotalVusersNumber>10</TotalVusersNumber>" +
           "                </RampUp>" +
           "                <Duration>" +
           "                  <StartCondition>" +
           "                    <PrevAction />" +
           "                  </StartCondition>" +
           "                  <RunFor>300</RunFor>" +
           "                </Duration>" +
           "                <RampDownAll>" +
           "                  <StartCondition>" +
           "                    <PrevAction />" +
           "                  </StartCondition>" +
           "                  <Batch>" +
           "                    <Count>5</Count>" +
           "                    <Interval>30</Interval>" +
           "                  </Batch>" +
           "                </RampDownAll>" +
           "              </DynamicScheduling>" +
           "            </Scheduling>" +
           "          </Global>" +
           "          <Groups>" +
           "            <InitAllBeforeStart>false</InitAllBeforeStart>" +
           "            <GroupScheduler>" +
           "              <GroupName>5k_dotnet_mst20</GroupName>" +
           "              <StartupMode>" +
           "                <StartAtScenarioBegining />" +
           "              </StartupMode>" +
           "              <Scheduling>" +
           "                <IsDefaultScheduler>true</IsDefaultScheduler>" +
           "                <DynamicScheduling>" +
           "                  <RampUp>" +
           "                    <StartCondition>" +
           "                      <PrevAction />" +
           "                    </StartCondition>" +
           "                    <Batch>" +
           "                      <Count>2</Count>" +
           "                      <Interval>15</Interval>" +
           "                    </Batch>" +
           "                    <TotalVusersNumber>10</TotalVusersNumber>" +
           "                  </RampUp>" +
           "                  <Duration>" +
           "                    <StartCondition>" +
           "                      <PrevAction />" +
           "                    </StartCondition>" +
           "                    <RunFor>300</RunFor>" +
           "                  </Duration>" +
           "                  <RampDownAll>" +
           "                    <StartCondition>" +
           "                      <PrevAction />" +
           "                    </StartCondition>" +
           "                    <Batch>" +
           "                      <Count>5</Count>" +
           "                      <Interval>30</Interval>" +
           "                    </Batch>" +
           "                  </RampDownAll>" +
           "                </DynamicScheduling>" +
           "              </Scheduling>" +
           "            </GroupScheduler>" +
           "          </Groups>" +
           "        </Manual>" +
           "      </Scheduler>" +
           "    </Schedulers>" +
           "  </LoadTest>");
        #endregion

        #region Properties

        /// <summary>
        /// ID starts at zero, while the scheduler inside the default Data carries ID 1. Setting ID
        /// does not rewrite that attribute.
        /// </summary>
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }


        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }


        /// <summary>
        /// The setter replaces the whole string. An assigned null stays null rather than falling
        /// back to the default document.
        /// </summary>
        public string Data
        {
            get { return _data; }
            set { _data = value; }
        }
        #endregion
    }
}
