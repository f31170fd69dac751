/*
 * One content entry: type, flavor and version as strings, plus paths to its metadata and data,
 * which IDataHandler.HandleData also takes.
 */
using System;
using IXVEVO.PC.PAL.Model.Data;

namespace IXVEVO.PC.PAL.Model
{
    public class PalContentItem
    {
        public string ContentType { get; set; }
        public string Flavor { get; set; }
        public string Version { get; set; }
        public string MetadataPath { get; set; }
        public string DataPath { get; set; }
    }
}
