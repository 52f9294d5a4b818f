/*
 * Runs an interactive command interpreter that sets up and estimates CBC/HB projects through the
 * Automation class. Main first reads the startup switches. These can open a UTF-8 transcript,
 * queue command lines from a file or queue the estimation of a project file. Main then loops,
 * reading and running one line at a time. ReadLine serves queued lines before it falls back to the
 * keyboard, ParseCommand splits each line into a lowercased operation and its arguments, and a
 * chain of string comparisons sends the command to the matching Automation call, with the Convert
 * helpers turning text into numbers, booleans, arrays and matrices. Write and WriteLine carry all
 * output and copy it to the transcript when one is open, while the static fields hold the state
 * shared by all of these methods.
 */
using System;
using BRASATEC.Application.Console;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Text;
using System.Reflection;
using System.Globalization;
using BRASATEC.Data;
using BRASATEC.Data.HierarchicalBayes;
using BRASATEC.Data.CBC;
using BRASATEC.Data.ConjointAttributes;

namespace CBCHBWin.CBCHBCon
{
    /// <summary>
    /// Class containing the methods related to execution of 
    /// HB Console commands.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Lines waiting to be run as commands. ReadLine takes them from the front before it reads
        /// any keyboard input. The /in and /estimate switches fill this list at startup and the run
        /// command appends to it later, so queued lines run in the order they were added.
        /// </summary>
        static List<string> lstInputFileCommands = new List<string>();
        /// <summary>
        /// Transcript of the session, opened by the /out switch and null otherwise. Every output
        /// helper and ReadLine check it for null, so leaving it unset simply turns logging off. It
        /// is closed on exit, on /? and when an /in file cannot be read.
        /// </summary>
        static TextWriter writer = null;
        /// <summary>
        /// The project that most commands act on. It stays null until createproject succeeds, and
        /// it becomes null again when a createproject returns no project. Calling a member on it
        /// while it is null raises the NullReferenceException that the main loop reports as "no
        /// project open".
        /// </summary>
        static Automation auto = null;
        /// <summary>
        /// Set by the sarcasm command. While it is true, each command that ends in an error is
        /// followed by a random remark printed from the finally block.
        /// </summary>
        static bool bSarcasm = false;
        /// <summary>
        /// Culture used only for parsing decimal numbers, arrays and matrices; integers and
        /// booleans go through Convert with its own defaults. It starts as the invariant culture
        /// and is replaced by the saved application culture when the settings load.
        /// </summary>
        static CultureInfo locale = CultureInfo.InvariantCulture;
       
        /// <summary>
        /// The main method for processing incoming commands
        /// </summary>
        /// <param name="args">
        /// The arguments to the initial call processed by the interpreter.
        /// 
        /// /in - a filename containing commands separated by newlines to be processed 
        ///        at startup .
        /// /out - a filename to dump all interpreted commands to at termination.
        /// </param>
        [STAThread]
        static void Main(string[] args)
        {
            Console.Title = "Valletec Software CBC/HB Command Interpreter";

            // Print the version of the interpreter.
            WriteLine("CBC/HB Command Interpreter v{0}", GetVersion());

            // get locale
            try
            {
                // Any failure while creating the settings, loading them or reading their culture
                // leaves number parsing on the invariant culture instead of stopping the program.
                ApplicationSettings settings = new ApplicationSettings();
                settings.Load();

                locale = settings.CurrentCulture;
            }
            catch
            {
                locale = CultureInfo.InvariantCulture;
            }

            // Check to see if we have arguments
            if (args != null && args.Length >= 1)
            {
                // All /out switches are handled in this first pass, before any other switch. This
                // way the usage text and the file errors printed by the second pass already reach
                // the transcript.
                foreach (string str in args)
                {
                    // StartsWith with ignoreCase set to true and a null culture matches the switch
                    // in any letter case, so "/OUT:" works as well as "/out:".
                    if (str.StartsWith("/out:", true, null))
                    {
                        // Drops the five characters of "/out:" and then every double quote, so
                        // /out:"d:\studies\out.txt" yields d:\studies\out.txt. The quotes only
                        // keep a path with spaces inside a single command-line argument.
                        string filename = str.Substring(5);
                        filename = filename.Replace("\"", "");

                        // Opens the transcript with append set to false, so an existing file of
                        // that name is overwritten. The version banner is written into it again
                        // because the banner printed earlier appeared before the file existed.
                        writer = new StreamWriter(filename, false, Encoding.UTF8);
                        writer.WriteLine("CBC/HB Command Interpreter v{0}", GetVersion());
                    }
                }

                foreach (string str in args)
                {
                    // The help switch prints the usage text and returns at once without entering
                    // the loop, so any /in or /estimate switches given before it are discarded.
                    if (str.StartsWith("/?", true, null))
                    {
                        WriteLine();
                        WriteLine("Usage:");
                        WriteLine("CBCHBCon [/in:filename] [/out:filename]");
                        WriteLine("     /in:filename");
                        WriteLine("          (Optional) Processes all commands in a specified text file.  Full");
                        WriteLine("          paths should be in quotes, i.e. /in:\"d:\\studies\\in.txt\"");
                        WriteLine("     /out:filename");
                        WriteLine("          (Optional) Logs all commands in a specified text file.  Full paths");
                        WriteLine("          should be in quotes, i.e. /out:\"d:\\studies\\out.txt\"");
                        WriteLine("     /estimate:filename");
                        WriteLine("          (Optional) Estimates the specified project file.  Full paths");
                        WriteLine("          should be in quotes, i.e. /out:\"d:\\studies\\project.cbchb\"");
                        WriteLine();
                        WriteLine("For more information about interpreter commands, please see Appendix N");
                        WriteLine("in the documentation.");
                        if (writer != null) { writer.Close(); }
                        return;
                    }
                    else if (str.StartsWith("/in:", true, null))
                    {
                        // Removes the four characters of "/in:" and then strips quotes as for
                        // /out. Several /in switches append their files one after another, in
                        // argument order.
                        string filename = str.Substring(4);
                        filename = filename.Replace("\"", "");

                        if (File.Exists(filename))
                        {
                            try
                            {
                                // Each line of the file becomes one queued command, blank lines
                                // included. A file that exists but cannot be read ends the
                                // program, while a missing file only prints a message and startup
                                // continues.
                                lstInputFileCommands.AddRange(File.ReadAllLines(filename));
                            }
                            catch
                            {
                                WriteLine("An error occurred reading {0}.", filename);

                                if (writer != null) { writer.Close(); }
                                return;
                            }
                        }
                        else
                        {
                            WriteLine("The input file ({0}) could not be located.", filename);
                        }
                    }
                    else if (str.StartsWith("/estimate:", true, null))
                    {
                        // Removes the ten characters of "/estimate:". The queued command wraps the
                        // path in quotes again so that ParseCommand keeps a path with spaces as
                        // one argument. For example, /estimate:"d:\studies\my project.cbchb"
                        // queues estimateproject "d:\studies\my project.cbchb".
                        string filename = str.Substring(10);
                        filename = filename.Replace("\"", "");

                        if (File.Exists(filename))
                        {
                            lstInputFileCommands.Add(
                                String.Format("estimateproject \"{0}\"", filename));
                        }
                        else
                        {
                            WriteLine("The project file ({0}) could not be located.",
                                filename);
                        }
                    }
                }
            }

            // Loop forever (TM) while we process commands
            while (true)
            {
                // Each pass prints a blank line and the prompt, takes the next queued or typed
                // line and runs one command. The loop ends only through the exit command, which is
                // also what ReadLine returns once redirected input runs out.
                WriteLine();
                Write("CBCHB> ");

                string command = String.Empty;
                string[] arguments = null;
                // The operation comes back lowercased, so commands match in any case, while the
                // arguments keep their case. A line that cannot be parsed yields "unknown" with
                // null arguments and falls through to the unknown-command error.
                ParseCommand(ReadLine(), out command, out arguments);

                // Set by either catch block and read in finally, so the optional remark appears
                // only after a command that failed.
                bool bShowSarcasm = false;
                try
                {
                    if (command == "createproject")
                    {
                        string strError = String.Empty;
                        // Replaces the current project with the result. When the call returns
                        // null, any project that was open is lost and the text from strError is
                        // printed.
                        auto = Automation.CreateProjectFromLegacyCho(arguments[0], out strError);

                        if (auto != null)
                        {
                            WriteLine("OK");
                        }
                        else
                        {
                            WriteLine("Error: {0}", strError);
                        }
                    }
                    else if (command == "estimateproject")
                    {
                        // Remembers the cursor row where estimation starts, so that each progress
                        // message can be rewritten on that same row instead of scrolling the
                        // console.
                        int iCursorLeft = 0, iCursorTop = 0;
                        ConsoleEx.GetCursorPosition(out iCursorLeft, out iCursorTop);

                        AutomationStatusHandler progressHandler = delegate(string str)
                        {
                            // Pads each status message to 79 characters so that a shorter message
                            // fully covers what is left of a longer one written earlier on the
                            // same row.
                            ConsoleEx.Write(0, iCursorTop, str.PadRight(79, ' '));
                        };

                        string estimationImage = String.Empty;
                        // The optional second argument names an image file. When it is given, the
                        // other EstimateProject overload is called with PNG as the image format;
                        // otherwise only the project path is passed. Estimation works from the
                        // project file in the first argument, not from the open project.
                        if (arguments.Length > 1)
                        {
                            estimationImage = arguments[1];
                        }

                        string strError = String.Empty;
                        bool bResult = false;
                        if (String.IsNullOrEmpty(estimationImage))
                        {
                            bResult = Automation.EstimateProject(arguments[0],
                                progressHandler, out strError);
                        }
                        else
                        {
                            bResult = Automation.EstimateProject(arguments[0],
                                estimationImage, ImageFormat.Png,
                                progressHandler, out strError);
                        }

                        // Reset the cursor and clear the previous line
                        string strSpaces = new String(' ', 79);
                        // Blanks the progress row and moves the cursor back to its start, so that
                        // the OK or error message replaces the last status line.
                        ConsoleEx.Write(0, iCursorTop, strSpaces);
                        Console.SetCursorPosition(0, iCursorTop);

                        if (bResult)
                        {
                            WriteLine("OK");
                        }
                        else
                        {
                            WriteLine("Error: {0}", strError);
                            // After a failed estimation the interpreter waits for a key press
                            // before the prompt returns, which also holds back any queued commands
                            // until a key is pressed.
                            Console.ReadKey();
                        }
                    }
                    else if (command == "saveas")
                    {
                        // OK is printed only when SaveAs reports success; a false result prints
                        // nothing at all.
                        if (auto.SaveAs(arguments[0]))
                        {
                            WriteLine("OK");
                        }
                    }
                    else if (command == "setdemographicfile")
                    {
                        // Like every command that goes through auto, this fails with the
                        // no-project message until a createproject has succeeded.
                        auto.SetDemographicFile(arguments[0]);
                        WriteLine("OK");
                    }
                    else if (command == "addinteraction")
                    {
                        // Attribute numbers are typed 1-based and passed on 0-based, so
                        // "addinteraction 1 3" passes 0 and 2.
                        auto.AddInteraction(ConvertToInt32(arguments[0]) - 1,
                            ConvertToInt32(arguments[1]) - 1);

                        WriteLine("OK");
                    }
                    else if (command == "setattributecodingmethod")
                    {
                        // The default assigned here is overwritten in every accepted branch. Names
                        // are compared ignoring case, so "linear" selects Linear. Any other text
                        // throws an exception that the general handler prints as an error. The
                        // attribute number in the first argument is shifted from 1-based to
                        // 0-based.
                        AttributeCodingMethod codingMethod = AttributeCodingMethod.PartWorth;
                        if (String.Compare(arguments[1], "PartWorth", true) == 0)
                        {
                            codingMethod = AttributeCodingMethod.PartWorth;
                        }
                        else if (String.Compare(arguments[1], "Linear", true) == 0)
                        {
                            codingMethod = AttributeCodingMethod.Linear;
                        }
                        else if (String.Compare(arguments[1], "UserSpecified", true) == 0)
                        {
                            codingMethod = AttributeCodingMethod.UserSpecified;
                        }
                        else if (String.Compare(arguments[1], "Excluded", true) == 0)
                        {
                            codingMethod = AttributeCodingMethod.Excluded;
                        }
                        else
                        {
                            throw new Exception(
                                String.Format("The following argument was not recognized: {0}",
                                arguments[1]));
                        }

                        auto.SetAttributeCodingMethod(
                            ConvertToInt32(arguments[0]) - 1, codingMethod);
                        WriteLine("OK");
                    }
                    else if (command == "setattributelabel")
                    {
                        // The attribute number is shifted to 0-based and the label is taken as
                        // typed, so a label containing spaces must be enclosed in quotes.
                        auto.SetAttributeLabel(
                            ConvertToInt32(arguments[0]) - 1, arguments[1]);
                        WriteLine("OK");
                    }
                    else if (command == "setattributelevellabel")
                    {
                        // Both the attribute number and the level number are shifted from 1-based
                        // to 0-based. The label is the third argument and is taken as typed.
                        auto.SetAttributeLevelLabel(
                            ConvertToInt32(arguments[0]) - 1,
                            ConvertToInt32(arguments[1]) - 1, arguments[2]);
                        WriteLine("OK");
                    }
                    else if (command == "setattributelevelvalue")
                    {
                        // The level value is parsed with the configured culture, so its decimal
                        // separator follows the loaded settings.
                        auto.SetAttributeLevelValue(
                            ConvertToInt32(arguments[0]) - 1,
                            ConvertToInt32(arguments[1]) - 1,
                            ConvertToDouble(arguments[2]));
                        WriteLine("OK");
                    }
                    else if (command == "setburniniterations")
                    {
                        // The count is passed on as a whole number with no range check here. The
                        // saved-draw, skip, graph and log counts that follow are handled the same
                        // way.
                        auto.SetBurnInIterations(ConvertToInt32(arguments[0]));
                        WriteLine("OK");
                    }
                    else if (command == "setsaveddraws")
                    {
                        auto.SetSavedDraws(ConvertToInt32(arguments[0]));
                        WriteLine("OK");
                    }
                    else if (command == "setskipdraws")
                    {
                        auto.SetSkipDraws(ConvertToInt32(arguments[0]));
                        WriteLine("OK");
                    }
                    else if (command == "setskipgraph")
                    {
                        auto.SetSkipGraph(ConvertToInt32(arguments[0]));
                        WriteLine("OK");
                    }
                    else if (command == "setskiplog")
                    {
                        auto.SetSkipLog(ConvertToInt32(arguments[0]));
                        WriteLine("OK");
                    }
                    else if (command == "setsaverandomdraws")
                    {
                        // Boolean arguments accept only true or false, in any letter case, as
                        // handled by ConvertToBoolean.
                        auto.SetSaveRandomDraws(ConvertToBoolean(arguments[0]));
                        WriteLine("OK");
                    }
                    else if (command == "settaskweight")
                    {
                        auto.SetTaskWeight(ConvertToDouble(arguments[0]));
                        WriteLine("OK");
                    }
                    else if (command == "setestimatenone")
                    {
                        auto.SetEstimateNone(ConvertToBoolean(arguments[0]));
                        WriteLine("OK");
                    }
                    else if (command == "setvariablecoding")
                    {
                        // Follows the same pattern as attribute coding: Effects or Dummy in any
                        // letter case, with anything else reported as an unrecognized argument.
                        VariableCodingMethod codingMethod = VariableCodingMethod.Effects;
                        if (String.Compare(arguments[0], "Effects", true) == 0)
                        {
                            codingMethod = VariableCodingMethod.Effects;
                        }
                        else if (String.Compare(arguments[0], "Dummy", true) == 0)
                        {
                            codingMethod = VariableCodingMethod.Dummy;
                        }
                        else
                        {
                            throw new Exception(
                                String.Format("The following argument was not recognized: {0}",
                                arguments[0]));
                        }

                        auto.SetVariableCoding(codingMethod);
                        WriteLine("OK");
                    }
                    else if (command == "setrandomseed")
                    {
                        // The seed must be a whole number within the Int32 range, or the
                        // conversion error is printed.
                        auto.SetRandomSeed(
                            ConvertToInt32(arguments[0]));
                        WriteLine("OK");
                    }
                    else if (command == "setuseconstraints")
                    {
                        auto.SetUseConstraints(ConvertToBoolean(arguments[0]));
                        WriteLine("OK");
                    }
                    else if (command == "addlevelconstraint")
                    {
                        // All three numbers are shifted from 1-based to 0-based before they are
                        // passed on.
                        auto.AddLevelConstraint(
                            ConvertToInt32(arguments[0]) - 1,
                            ConvertToInt32(arguments[1]) - 1,
                            ConvertToInt32(arguments[2]) - 1);
                        WriteLine("OK");
                    }
                    else if (command == "addlinearzeroconstraint")
                    {
                        // The comparison word is the second argument and the 1-based number is the
                        // first, so "addlinearzeroconstraint 2 GreaterThan" passes 1 and
                        // GreaterThan.
                        ConstraintComparator comparator = ConstraintComparator.GreaterThan;
                        if (String.Compare(arguments[1], "GreaterThan", true) == 0)
                        {
                            comparator = ConstraintComparator.GreaterThan;
                        }
                        else if (String.Compare(arguments[1], "LessThan", true) == 0)
                        {
                            comparator = ConstraintComparator.LessThan;
                        }
                        else
                        {
                            throw new Exception(
                                String.Format("The following argument was not recognized: {0}",
                                arguments[1]));
                        }

                        auto.AddLinearZeroConstraint(
                            ConvertToInt32(arguments[0]) - 1, comparator);
                        WriteLine("OK");
                    }
                    else if (command == "addtwolinearsconstraint")
                    {
                        // Takes two 1-based numbers around the comparison word, so
                        // "addtwolinearsconstraint 1 LessThan 3" passes 0, LessThan and 2.
                        ConstraintComparator comparator = ConstraintComparator.GreaterThan;
                        if (String.Compare(arguments[1], "GreaterThan", true) == 0)
                        {
                            comparator = ConstraintComparator.GreaterThan;
                        }
                        else if (String.Compare(arguments[1], "LessThan", true) == 0)
                        {
                            comparator = ConstraintComparator.LessThan;
                        }
                        else
                        {
                            throw new Exception(
                                String.Format("The following argument was not recognized: {0}",
                                arguments[1]));
                        }

                        auto.AddTwoLinearsConstraint(
                            ConvertToInt32(arguments[0]) - 1, comparator,
                            ConvertToInt32(arguments[2]) - 1);
                        WriteLine("OK");
                    }
                    else if (command == "setuserespondentfilter")
                    {
                        auto.SetUseRespondentFilter(ConvertToBoolean(arguments[0]));
                        WriteLine("OK");
                    }
                    else if (command == "addrespondentfilter")
                    {
                        RespondentFilterComparator comparator = 
                            RespondentFilterComparator.Equal;

                        // Six comparison names are accepted, ignoring case. The first argument is
                        // passed to AddRespondentFilter as typed, without the 0-based shift the
                        // attribute commands apply. The third argument is parsed as a decimal with
                        // the configured culture.
                        if (String.Compare(arguments[1], "Equal", true) == 0)
                        {
                            comparator = RespondentFilterComparator.Equal;
                        }
                        else if (String.Compare(arguments[1], "NotEqual", true) == 0)
                        {
                            comparator = RespondentFilterComparator.NotEqual;
                        }
                        else if (String.Compare(arguments[1], "GreaterThan", true) == 0)
                        {
                            comparator = RespondentFilterComparator.GreaterThan;
                        }
                        else if (String.Compare(arguments[1], "LessThan", true) == 0)
                        {
                            comparator = RespondentFilterComparator.LessThan;
                        }
                        else if (String.Compare(arguments[1], 
                            "GreaterThanOrEqual", true) == 0)
                        {
                            comparator = RespondentFilterComparator.GreaterThanOrEqual;
                        }
                        else if (String.Compare(arguments[1], 
                            "LessThanOrEqual", true) == 0)
                        {
                            comparator = RespondentFilterComparator.LessThanOrEqual;
                        }
                        else
                        {
                            throw new Exception(
                                 String.Format("The following argument was not recognized: {0}",
                                arguments[1]));
                        }

                        auto.AddRespondentFilter(
                            ConvertToInt32(arguments[0]), comparator,
                            ConvertToDouble(arguments[2]));
                        WriteLine("OK");
                    }
                    else if (command == "setpriordegreesoffreedom")
                    {
                        // Degrees of freedom must be a whole number; the prior variance that
                        // follows is a decimal parsed with the configured culture.
                        auto.SetPriorDegreesOfFreedom(ConvertToInt32(arguments[0]));
                        WriteLine("OK");
                    }
                    else if (command == "setpriorvariance")
                    {
                        auto.SetPriorVariance(ConvertToDouble(arguments[0]));
                        WriteLine("OK");
                    }
                    else if (command == "setusepriorcovariancematrix")
                    {
                        auto.SetUsePriorCovarianceMatrix(ConvertToBoolean(arguments[0]));
                        WriteLine("OK");
                    }
                    else if (command == "setpriorcovariancematrix")
                    {
                        // The matrix text is parsed by ConvertToMatrix, which accepts any square
                        // count of numbers and does not check how the brackets are nested.
                        auto.SetPriorCovarianceMatrix(
                            ConvertToMatrix(arguments[0]));
                        WriteLine("OK");
                    }
                    else if (command == "setcustompriorcovariancematrix")
                    {
                        // Builds a square matrix with dVariance on the diagonal and
                        // dCovariance everywhere else. For example, "3 2 0.5" gives
                        // [[2,0.5,0.5],[0.5,2,0.5],[0.5,0.5,2]].
                        int iSize = ConvertToInt32(arguments[0]);
                        // Variance and covariance are parsed with the configured culture. A size
                        // of zero gives an empty matrix. A negative size makes the array
                        // allocation throw, and the general handler prints that as an error.
                        double dVariance = ConvertToDouble(arguments[1]);
                        double dCovariance = ConvertToDouble(arguments[2]);

                        // create an array of sufficient size
                        double[,] matrix = new double[iSize, iSize];

                        // initialize the array
                        for (int i = 0; i < iSize; i++)
                        {
                            for (int j = 0; j < iSize; j++)
                            {
                                matrix[i, j] = (i == j)
                                    ? dVariance : dCovariance;
                            }
                        }

                        // set the matrix
                        auto.SetPriorCovarianceMatrix(matrix);

                        WriteLine("OK");
                    }
                    else if (command == "setalphamatrixtype")
                    {
                        // Accepts Default, CustomPrior or Covariates in any letter case.
                        AlphaMatrixTypes alphaMatrix = AlphaMatrixTypes.Default;
                        if (String.Compare(arguments[0], "Default", true) == 0)
                        {
                            alphaMatrix = AlphaMatrixTypes.Default;
                        }
                        else if (String.Compare(arguments[0], "CustomPrior", true) == 0)
                        {
                            alphaMatrix = AlphaMatrixTypes.CustomPrior;
                        }
                        else if (String.Compare(arguments[0], "Covariates", true) == 0)
                        {
                            alphaMatrix = AlphaMatrixTypes.Covariates;
                        }
                        else
                        {
                            throw new Exception(
                                String.Format("The following argument was not recognized: {0}",
                                arguments[0]));
                        }

                        auto.SetAlphaMatrixType(alphaMatrix);
                        WriteLine("OK");
                    }
                    else if (command == "setcovariate")
                    {
                        // The covariate type is the fourth argument. The first argument is a
                        // 1-based number shifted to 0-based, the second is a true/false flag and
                        // the third is passed on as text.
                        CovariateTypes covariateType = CovariateTypes.Categorical;
                        if (String.Compare(arguments[3], "Categorical", true) == 0)
                        {
                            covariateType = CovariateTypes.Categorical;
                        }
                        else if (String.Compare(arguments[3], "Continuous", true) == 0)
                        {
                            covariateType = CovariateTypes.Continuous;
                        }
                        else
                        {
                            throw new Exception(
                                String.Format("The following argument was not recognized: {0}",
                                arguments[3]));
                        }

                        // The reference level defaults to 2. It is read from a fifth argument only
                        // for a categorical covariate given exactly five arguments, and it is
                        // passed as typed, not shifted to 0-based.
                        int iReferenceLevel = 2;
                        if (covariateType == CovariateTypes.Categorical 
                            && arguments.Length == 5)
                        {
                            iReferenceLevel = ConvertToInt32(arguments[4]);
                        }
                        auto.SetCovariate(
                            ConvertToInt32(arguments[0]) - 1,
                            ConvertToBoolean(arguments[1]), arguments[2],
                            covariateType, iReferenceLevel);
                        WriteLine("OK");
                    }
                    else if (command == "setcustomprioralphameans")
                    {
                        // The means must be written in brackets, for example "[0, 1.5, -2]". They
                        // must be quoted when they contain spaces, because ParseCommand splits
                        // unquoted text at spaces.
                        auto.SetCustomPriorAlphaMeans(ConvertToArray(arguments[0]));
                        WriteLine("OK");
                    }
                    else if (command == "setcustomprioralphavariances")
                    {
                        // The variances go through the same matrix parser as
                        // setpriorcovariancematrix, so they must form a square count of numbers.
                        auto.SetCustomPriorAlphaVariances(ConvertToMatrix(arguments[0]));
                        WriteLine("OK");
                    }
                    else if (command == "airspeed")
                    {
                        // Needs exactly one argument, so the phrase must be quoted to stay a
                        // single token. Any other form is reported exactly like an unknown
                        // command.
                        if (arguments.Length == 1
                            && String.Compare(arguments[0], "unladen swallow", true) == 0)
                        {
                            WriteLine("What do you mean, an African or a European swallow?");
                        }
                        else
                        {
                            throw new Exception("Unknown command");
                        }
                    }
                    else if (command == "answer")
                    {
                        // Same rule as above: one argument matching the word, ignoring case;
                        // otherwise the unknown-command error.
                        if (arguments.Length == 1
                            && String.Compare(arguments[0], "everything", true) == 0)
                        {
                            WriteLine("42");
                        }
                        else
                        {
                            throw new Exception("Unknown command");
                        }
                    }
                    else if (command == "sarcasm")
                    {
                        // Turns the remarks on or off. Unlike most commands, it prints no OK.
                        bSarcasm = ConvertToBoolean(arguments[0]);
                    }
                    else if (command == "exit")
                    {
                        // Closing the transcript flushes it before the program ends; exit is the
                        // only command that leaves the loop. The finally block still runs but
                        // prints nothing, since no error occurred.
                        if (writer != null) { writer.Close(); }
                        return;
                    }
                    else if (command == "help")
                    {
                        // Prints the same usage text as the /? switch but, unlike that switch,
                        // keeps the interpreter running.
                        WriteLine("Usage:");
                        WriteLine("CBCHBCon [/in:filename] [/out:filename]");
                        WriteLine("     /in:filename");
                        WriteLine("          (Optional) Processes all commands in a specified text file.  Full");
                        WriteLine("          paths should be in quotes, i.e. /in:\"d:\\studies\\in.txt\"");
                        WriteLine("     /out:filename");
                        WriteLine("          (Optional) Logs all commands in a specified text file.  Full paths");
                        WriteLine("          should be in quotes, i.e. /out:\"d:\\studies\\out.txt\"");
                        WriteLine("     /estimate:filename");
                        WriteLine("          (Optional) Estimates the specified project file.  Full paths");
                        WriteLine("          should be in quotes, i.e. /out:\"d:\\studies\\project.cbchb\"");
                        WriteLine();
                        WriteLine("For more information about interpreter commands, please see Appendix N");
                        WriteLine("in the documentation.");
                    }
                    else if (command == "run")
                    {
                        // Unlike the /in switch, the path is not stripped of quotes here, because
                        // ParseCommand already removes them from a quoted argument. The file's
                        // lines are appended behind anything still queued, so they run after the
                        // commands already waiting.
                        string filename = arguments[0];

                        if (File.Exists(filename))
                        {
                            try
                            {
                                lstInputFileCommands.AddRange(File.ReadAllLines(filename));
                                // OK only confirms that the lines were queued; they run on the
                                // following passes of the loop, not now.
                                WriteLine("OK");
                            }
                            catch
                            {
                                WriteLine("Error: An error occurred reading {0}.", filename);
                            }
                        }
                        else
                        {
                            WriteLine("Error: The input file ({0}) could not be located.", filename);
                        }
                    }
                    else if (command == "rem")
                    {

                    }
                    else
                    {
                        // Reached for any operation that matches no branch, including "unknown"
                        // from ParseCommand for an empty or blank line, so pressing Enter alone
                        // prints this error. The rem branch above accepts a comment line and does
                        // nothing, not even print OK.
                        throw new Exception("Unknown command");
                    }
                }
                catch (NullReferenceException)
                {
                    // Every NullReferenceException raised while running a command is reported with
                    // this message, whatever value was null.
                    bShowSarcasm = true;
                    WriteLine("Error: There is no project open.  " +
                        "Please create one before continuing.");
                }
                catch (Exception e)
                {
                    bShowSarcasm = true;
                    // Conversion failures, unrecognized names, missing arguments and exceptions
                    // from the Automation calls all end here. Only the exception's message is
                    // printed, and the loop then continues with the next command.
                    WriteLine("Error: {0}", e.Message);
                }
                finally
                {
                    // Runs after every command but prints a remark only when the command failed
                    // and the sarcasm switch is on.
                    if (bShowSarcasm && bSarcasm)
                    {
                        string[] arrSarcasm = {
							"Good one, sport!",
							"Sorry, we don't have a spell checker!",
							"Try typing your command with fewer mistakes.",
							"Sometimes I don't know whether to laugh at you or pity you.",
							"Never won the spelling bee, did you?",
							"Looks like I overestimated the number of your brain cells.",
							"Are your IQ and shoe size the same?",
							"Are you sure you can type?"
						};

                        // A new Random is created for each remark, and one of the eight strings is
                        // picked by a random index.
                        Random r = new Random();
                        WriteLine(arrSarcasm[r.Next(arrSarcasm.Length)]);
                    }
                }
            }
        }

        /// <summary>
        /// Converts the specified string to an Int32.  
        /// </summary>
        /// <param name="str">
        /// The string to convert to an Int32.
        /// </param>
        /// <returns>
        /// Returns the converted Int32.
        /// </returns>
        /// <exception cref="System.Exception">
        /// An exception is thrown if the string can not be converted.
        /// </exception>
        private static Int32 ConvertToInt32(string str)
        {
            try
            {
                // Convert.ToInt32 parses with the current culture rather than the configured one
                // and rejects decimals, so "2.0" fails; a value outside the Int32 range, such as
                // "3000000000", fails too. Any failure is rethrown with a message naming the text,
                // and the original exception is dropped.
                return Convert.ToInt32(str);
            }
            catch
            {
                throw new Exception(
                    String.Format("The following argument could not be converted " +
                    "to an integer:{0}", str));
            }
        }

        /// <summary>
        /// Converts the specified string to a double.  
        /// </summary>
        /// <param name="str">
        /// The string to convert to a double.
        /// </param>
        /// <returns>
        /// Returns the converted double
        /// </returns>
        /// <exception cref="System.Exception">
        /// An exception is thrown if the string can not be converted.
        /// </exception>
        private static double ConvertToDouble(string str)
        {
            try
            {
                // Parses with the culture from the settings, so under the invariant culture "0.25"
                // reads as 0.25. Any failure is rethrown with the argument named in the message.
                return Convert.ToDouble(str, locale);
            }
            catch
            {
                throw new Exception(
                    String.Format("The following argument could not be converted " +
                    "to an number:{0}", str));
            }
        }

        /// <summary>
        /// Converts the specified string to a boolean.  
        /// </summary>
        /// <param name="str">
        /// The string to convert to a boolean.
        /// </param>
        /// <returns>
        /// Returns the converted boolean.
        /// </returns>
        /// <exception cref="System.Exception">
        /// An exception is thrown if the string can not be converted.
        /// </exception>
        private static bool ConvertToBoolean(string str)
        {
            try
            {
                // Convert.ToBoolean accepts only the words true and false, ignoring case and
                // surrounding white space. Inputs such as "1", "yes" or "on" fail and are reported
                // as not convertible.
                return Convert.ToBoolean(str);
            }
            catch
            {
                throw new Exception(
                    String.Format("The following argument could not be converted " +
                    "to true/false:{0}", str));
            }
        }

        /// <summary>
        /// Converts the specified string to an array.
        /// </summary>
        /// <param name="str">
        /// The string to convert to an array.
        /// </param>
        /// <returns>
        /// Returns the converted array.
        /// </returns>
        /// <exception cref="System.Exception">
        /// An exception is thrown if the string can not be converted.
        /// </exception>
        private static double[] ConvertToArray(string str)
        {
            try
            {
                // check simple syntax
                if (!str.StartsWith("[")
                    || !str.EndsWith("]"))
                {
                    // An empty throw here just jumps to the catch below, which builds the message
                    // naming the argument.
                    throw new Exception();
                }

                // Removes the two brackets. From here on str holds only the inner text, and that
                // inner text is what the error message shows if a value later fails to parse.
                str = str.Substring(1, str.Length - 2);

                // split the array
                List<double> lstValues = new List<double>();
                // Commas, spaces and tabs all count as separators and empty pieces are dropped, so
                // "[1, 2,,3]" gives {1, 2, 3} and "[]" gives an empty array. Each piece is parsed
                // with the configured culture.
                foreach (string strValue in str.Split(
                    new char[] { ',', ' ', '\t' },
                    StringSplitOptions.RemoveEmptyEntries))
                {
                    lstValues.Add(Convert.ToDouble(strValue, locale));
                }

                return lstValues.ToArray();
            }
            catch
            {
                throw new Exception(
                    String.Format("The following argument could not be converted " +
                    "to an array:{0}", str));
            }
        }

        /// <summary>
        /// Converts the specified string to a matrix.  
        /// </summary>
        /// <param name="str">
        /// The string to convert to a matrix.
        /// </param>
        /// <returns>
        /// Returns the converted matrix.
        /// </returns>
        /// <exception cref="System.Exception">
        /// An exception is thrown if the string can not be converted.
        /// </exception>
        private static double[,] ConvertToMatrix(string str)
        {
            try
            {
                // split the matrix
                List<double> lstValues = new List<double>();
                // Brackets are treated as plain separators, so nesting is never checked:
                // "[[1,2],[3,4]]", "[1 2 3 4]" and "1,2,3,4" all give the same four values.
                foreach (string strValue in str.Split(
                    new char[] { '[', ']', ',', ' ', '\t' },
                    StringSplitOptions.RemoveEmptyEntries))
                {
                    lstValues.Add(Convert.ToDouble(strValue, locale));
                }
                
                // check that it is a square matrix
                if (Math.Sqrt(lstValues.Count) % 1 != 0)
                {
                    // Rejects any count that is not a perfect square, such as six values, because
                    // the fractional part of its square root is not zero. Zero values pass this
                    // check and yield a 0 by 0 matrix.
                    throw new Exception();
                }
                
                // determine the number of (square) dimensions
                int iSize = Convert.ToInt32(Math.Sqrt(lstValues.Count));

                // initialize the matrix
                double[,] arrVarianceMatrix = new double[iSize, iSize];
                int iIndex = 0;
                // Fills the matrix row by row, so the four values 1, 2, 3, 4 become [[1,2],[3,4]],
                // with 1 and 2 in the first row.
                for (int i = 0; i < iSize; i++)
                {
                    for (int j = 0; j < iSize; j++)
                    {
                        arrVarianceMatrix[i, j] = lstValues[iIndex];
                        iIndex++;
                    }
                }

                return arrVarianceMatrix;
            }
            catch
            {
                throw new Exception(
                    String.Format("The following argument could not be converted " +
                    "to a matrix:{0}", str));
            }
        }

        /// <summary>
        /// Gets the version number of the interpreter.  
        /// </summary>
        /// <returns>
        /// Returns the version number of the interpreter.
        /// </returns>
        private static string GetVersion()
        {
            // Reads the assembly version, for example "2.5.1.3407", and trims it in two steps.
            // Removing trailing digits gives "2.5.1." and removing the trailing dot gives "2.5.1",
            // so the last component is always dropped from the displayed version.
            string strReturn = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            strReturn = strReturn.TrimEnd(new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' });
            strReturn = strReturn.TrimEnd(new char[] { '.' });

            return strReturn;
        }

        /// <summary>
        /// Parses the user's input from the console.
        /// </summary>
        /// <param name="strText">
        /// The text to parse.
        /// </param>
        /// <param name="strOperation">
        /// Returns the operation found in the command string.
        /// </param>
        /// <param name="astrArguments">
        /// Returns the array of arguments found in the command string.
        /// </param>
        private static void ParseCommand(string strText, out string strOperation,
            out string[] astrArguments)
        {
            // default the operation to unknown
            strOperation = "unknown";
            astrArguments = null;

            try
            {
                // first check for tokens (marked with quotation marks)
                List<string> lstStrings = new List<string>();
                // Each match is either a double-quoted string, with its content in group 2, or a
                // run of characters other than space and tab, in group 3; white space around it is
                // absorbed. For setattributelabel 2 "Brand name", the tokens are
                // setattributelabel, 2 and Brand name, with the quotes removed.
                foreach (Match m in Regex.Matches(strText, "\\s*(\"([^\"]*)\"|([^ \t]+))\\s*"))
                {
                    // Group 3 is empty when the quoted alternative matched, so the quoted content
                    // is taken instead. As a result, an empty pair of quotes produces an empty
                    // argument.
                    if (!String.IsNullOrEmpty(m.Groups[3].Value))
                    {
                        lstStrings.Add(m.Groups[3].Value.Trim());
                    }
                    else
                    {
                        lstStrings.Add(m.Groups[2].Value.Trim());
                    }
                }

                // An empty or blank line gives no tokens, so indexing the first one throws, and
                // the catch reports the operation as unknown with null arguments.
                strOperation = lstStrings[0].ToLower();

                // parse the arguments
                astrArguments = new string[lstStrings.Count - 1];
                // Copies every token after the operation. A command typed with no arguments
                // therefore gets an empty array rather than null, and reading an argument past the
                // end raises an error in the caller.
                for (int i = 0; i < astrArguments.Length; i++)
                {
                    astrArguments[i] = lstStrings[i + 1];
                }
            }
            catch
            {
                // Also covers a null line, for which Regex.Matches throws before any token is
                // collected.
                strOperation = "unknown";
                astrArguments = null;
            }
        }

        /// <summary>
        /// Writes the specified contents to the console.
        /// </summary>
        /// <param name="str">
        /// The text to write.
        /// </param>
        private static void Write(string str)
        {
            // echo to screen
            Console.Write(str);

            // set to file
            if (writer != null)
            {
                // Write adds no line break. The prompt and the command that ReadLine logs next
                // therefore share one line in the transcript.
                writer.Write(str);
            }
        }

        /// <summary>
        /// Writes an empty line to the console.
        /// </summary>
        private static void WriteLine()
        {
            // echo to screen
            Console.WriteLine();

            // set to file
            if (writer != null)
            {
                // Mirrors the blank line into the transcript so that its layout matches the
                // screen.
                writer.WriteLine();
            }
        }

        /// <summary>
        /// Writes the specified contents to the console followed
        /// by a carriage return.
        /// </summary>
        /// <param name="str">
        /// The text to write.
        /// </param>
        private static void WriteLine(string str)
        {
            // echo to screen
            Console.WriteLine(str);

            // set to file
            if (writer != null)
            {
                writer.WriteLine(str);
            }
        }

        /// <summary>
        /// Writes the specified formatted contents to the console followed by
        /// a carriage return.  Wraps the standard Console.WriteLine method.
        /// </summary>
        /// <param name="str">
        /// The text to write.
        /// </param>
        /// <param name="objects">
        /// The list of objects to include for formatting.
        /// </param>
        private static void WriteLine(string str, params Object[] objects)
        {
            // echo to screen
            Console.WriteLine(str, objects);

            // set to file
            if (writer != null)
            {
                // The same format string and values go to both targets, so the screen and the
                // transcript show the same text.
                writer.WriteLine(str, objects);
            }
        }

        /// <summary>
        /// Reads a line from the standard input stream. If no data is 
        /// pending on the standard input stream, then the standard input
        /// stream is blocked indefinitely.
        /// </summary>
        /// <returns>
        /// Returns the text from the standard input stream.
        /// </returns>
        private static string ReadLine()
        {
            string str = String.Empty;

            // See whether we have file-based commands and read from them.  
            // Otherwise read from the screen.
            if (lstInputFileCommands.Count > 0)
            {
                // Queued lines are taken in the order they were added. Each one is echoed to the
                // screen directly so it looks typed, while the transcript receives it once, from
                // the write below.
                str = lstInputFileCommands[0];
                lstInputFileCommands.RemoveAt(0);
                Console.WriteLine(str);
            }
            else
            {
                // The end of redirected input ends the session as exit does.
                str = Console.ReadLine() ?? "exit";
            }

            // set to file
            if (writer != null)
            {
                // Logs the command right after the prompt that Write already put in the
                // transcript, which completes that line.
                writer.WriteLine(str);
            }

            // return the string
            return str;
        }
    }
}
