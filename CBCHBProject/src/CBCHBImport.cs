/*
 * Builds new project parameters from one of three kinds of choice data: a legacy data file with
 * optional attribute and values files, a single CSV file, or a design file plus a response file.
 * Each importer has a reader fill level counts, coding methods, optional labels and a task list
 * through ref arguments. It then hands them to ImportHelpers.NewParameters, which records file
 * type, data file and tasks and builds the attribute table. The legacy path then rewrites that
 * table from .att files first and .val files second, so value counts are checked against the
 * levels the attribute files leave.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRASATEC.Application;
using BRASATEC.Data.CBC;
using BRASATEC.Data.ConjointAttributes;

namespace CBCHBWin.CBCHBProject
{
    /// <summary>
    /// New project settings for a data file: its attribute table and task list, every setting at
    /// its default.
    /// </summary>
    static class ImportHelpers
    {
        public static CBCHBProjectParams_v5_0_0 NewParameters(CBCDataFileTypes type, string strDataFile, int[] aiLevels, AttributeCodingMethod[] codings, string[] astrLabels, CBCData.ChoiceTaskListItem[] tasks)
        {
            CBCHBProjectParams_v5_0_0 parameters = new CBCHBProjectParams_v5_0_0();
            parameters.CBCData.SetFileType(type);
            parameters.CBCData.SetDataFile(strDataFile);
            parameters.CBCData.TaskInfoList = tasks;
            // With null labels, as the legacy path passes, attributes are named "Attribute 1",
            // "Attribute 2" and so on, each level getting values 1 to n.
            parameters.AttributeTable = CBCHBProject.NewAttributeTable(aiLevels, codings, astrLabels);
            return parameters;
        }

        /// <summary>
        /// The blocks of a text file: runs of non-blank lines, trimmed.
        /// </summary>
        public static List<string[]> ReadBlocks(string strFile)
        {
            List<string[]> blocks = new List<string[]>();
            List<string> block = new List<string>();
            // The appended empty line flushes the last block when the file does not end with a
            // blank line. For example, lines "Price", "Low", "", "", "Size" give ["Price","Low"]
            // and ["Size"]. Repeated blank lines add no empty blocks, and an empty file gives an
            // empty list.
            foreach (string strLine in File.ReadAllLines(strFile).Concat(new string[] { string.Empty }))
            {
                if (strLine.Trim().Length > 0)
                    block.Add(strLine.Trim());
                else if (block.Count > 0)
                {
                    // ToArray copies the lines before Clear, so the stored block is not emptied
                    // along with the working list.
                    blocks.Add(block.ToArray());
                    block.Clear();
                }
            }
            return blocks;
        }
    }

    /// <summary>
    /// A project from a .cho or .chs file and the files a previous version kept beside it: an
    /// attribute file (.att) and a values file (.val).
    /// </summary>
    public static class CBCHBv3Import
    {
        public static readonly string[] ImportExtensions = { ".att", ".val" };

        public static CBCHBProjectParams_v5_0_0 Import(string strDataFile, string[] astrImportFiles, bool bAddBakExtensions, IStatus status, IInterfaceRequest request)
        {
            if (status != null)
                status.SetMessage("Reading the data file...");
            int[] aiLevels = null;
            AttributeCodingMethod[] codings = null;
            CBCData.ChoiceTaskListItem[] tasks = null;
            LegacyChoiceFileReader.BuildAttributeTable(strDataFile, ref aiLevels, ref codings);
            LegacyChoiceFileReader.BuildTaskList(strDataFile, ref tasks);
            // A null level array after both readers stops the import before any parameters are
            // built.
            if (aiLevels == null)
                throw new Exception(string.Format("No respondents could be read from '{0}'.", strDataFile));
            CBCHBProjectParams_v5_0_0 parameters = ImportHelpers.NewParameters(CBCDataFileTypes.Legacy, strDataFile, aiLevels, codings, null, tasks);

            // The data file is dropped from the import list, compared case-insensitively, so it is
            // never parsed as a side file nor renamed to .bak.
            string[] astrFiles = (astrImportFiles ?? new string[0]).Where(f => string.Compare(f, strDataFile, true) != 0).ToArray();
            // Each attribute file replaces all levels, so with several .att files the last one
            // wins.
            foreach (string strFile in astrFiles.Where(f => f.EndsWith(".att", StringComparison.OrdinalIgnoreCase)))
                ImportAttributeFile(strFile, parameters.AttributeTable);
            foreach (string strFile in astrFiles.Where(f => f.EndsWith(".val", StringComparison.OrdinalIgnoreCase)))
                ImportValuesFile(strFile, parameters.AttributeTable);

            if (bAddBakExtensions)
            {
                // Renaming runs only after every import above succeeded, since any exception skips
                // it. Every remaining file is renamed, whatever its extension, and an existing
                // .bak of the same name is deleted first.
                foreach (string strFile in astrFiles)
                {
                    File.Delete(strFile + ".bak");
                    File.Move(strFile, strFile + ".bak");
                }
            }
            if (status != null)
                status.RestoreDefaultMessage();
            return parameters;
        }

        /// <summary>
        /// An attribute file holds a block for each attribute, blocks separated by a blank line: the
        /// attribute's label, then the label of each level. It replaces the levels read from the
        /// data; their values are 1, 2, ...
        /// </summary>
        static void ImportAttributeFile(string strFile, AttributeTable table)
        {
            List<string[]> blocks = ImportHelpers.ReadBlocks(strFile);
            // A block holding only a label gives that attribute no levels.
            if (blocks.Count != table.AttributeCount)
                throw new Exception(string.Format("The attribute file '{0}' describes {1} attributes, but the data file has {2}.", strFile, blocks.Count, table.AttributeCount));
            for (int a = 0; a < blocks.Count; a++)
            {
                table.SetAttributeLabel(a, blocks[a][0]);
                // Removing position 0 until the count reaches zero empties the level list before
                // the file's levels are added.
                while (table.GetAttributeLevelCount(a) > 0)
                    table.RemoveAttributeLevel(a, 0);
                // A level's value is its line position in the block. For example,
                // ["Price","Low","High"] gives Low the value 1 and High the value 2.
                for (int l = 1; l < blocks[a].Length; l++)
                    table.AddAttributeLevel(a, blocks[a][l], l);
            }
        }

        /// <summary>
        /// A values file, as Create VAL File writes it: for each attribute a line with its label and
        /// a line with its level values. Attributes without levels keep none.
        /// </summary>
        static void ImportValuesFile(string strFile, AttributeTable table)
        {
            string[] astrLines = File.ReadAllLines(strFile).Where(l => l.Trim().Length > 0).ToArray();
            if (astrLines.Length != 2 * table.AttributeCount)
                throw new Exception(string.Format("The values file '{0}' does not describe the {1} attributes of the data file.", strFile, table.AttributeCount));
            for (int a = 0; a < table.AttributeCount; a++)
            {
                // Values are split on spaces and tabs and parsed with the invariant culture, so
                // "1.5 2 3.25" gives three values. Parsing runs before the level check, so a
                // malformed line throws even for an attribute without levels.
                double[] adValues = astrLines[2 * a + 1].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                if (table.GetAttributeLevelCount(a) == 0)
                    continue;
                if (adValues.Length != table.GetAttributeLevelCount(a))
                    throw new Exception(string.Format("The values file '{0}' gives {1} values for '{2}', which has {3} levels.", strFile, adValues.Length, table.GetAttributeLabel(a), table.GetAttributeLevelCount(a)));
                for (int l = 0; l < adValues.Length; l++)
                    table.SetAttributeLevelValue(a, l, adValues[l]);
            }
        }
    }

    /// <summary>
    /// A project from a single CSV choice file.
    /// </summary>
    public static class SingleCSVImport
    {
        public static CBCHBProjectParams_v5_0_0 Import(string strDataFile, IStatus status, IInterfaceRequest request, IApplicationSettings appsettings)
        {
            int[] aiLevels = null;
            AttributeCodingMethod[] codings = null;
            string[] astrLabels = null;
            CBCData.ChoiceTaskListItem[] tasks = null;
            // The current culture from the application settings is passed to both readers. Unlike
            // the legacy reader, this one also returns attribute labels.
            CSVChoiceFile.BuildAttributeTable(strDataFile, appsettings.CurrentCulture, ref aiLevels, ref codings, ref astrLabels);
            CSVChoiceFile.BuildTaskList(strDataFile, appsettings.CurrentCulture, ref tasks);
            return ImportHelpers.NewParameters(CBCDataFileTypes.SingleCSV, strDataFile, aiLevels, codings, astrLabels, tasks);
        }
    }

    /// <summary>
    /// A project from a design file and a response file.
    /// </summary>
    public static class DualCSVImport
    {
        public static CBCHBProjectParams_v5_0_0 Import(string strDesignFile, string strResponseFile, ChoiceTaskNoneOption enumNone, ChoiceTaskResponseType enumResponse, IStatus status, IInterfaceRequest request, IApplicationSettings appsettings)
        {
            int[] aiLevels = null;
            AttributeCodingMethod[] codings = null;
            string[] astrLabels = null;
            CBCData.ChoiceTaskListItem[] tasks = null;
            DualCSVChoiceFile.BuildAttributeTable(strDesignFile, appsettings.CurrentCulture, ref aiLevels, ref codings, ref astrLabels);
            DualCSVChoiceFile.BuildTaskList(strDesignFile, appsettings.CurrentCulture, ref tasks);
            CBCHBProjectParams_v5_0_0 parameters = ImportHelpers.NewParameters(CBCDataFileTypes.DualCSV, strDesignFile, aiLevels, codings, astrLabels, tasks);
            // The design file becomes the data file. The response file, the None option and the
            // response type are stored only on the parameters, because the design readers do not
            // supply them.
            parameters.CBCData.RespondentFile = strResponseFile;
            parameters.CBCData.NoneType = enumNone;
            parameters.CBCData.ResponseType = enumResponse;
            return parameters;
        }
    }
}
