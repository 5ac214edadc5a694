/*
 * Converts drawing files of one graphic type into SVG files on a background task, and mirrors the
 * source folder layout under the destination. ConvertGraphicToSvg converts either the one named
 * file or every matching file under startPath, and hands each file to ConvertOneGraphicToSvg. That
 * helper builds the SVG path, skips files whose SVG already exists and otherwise drives SvgFacade.
 * Progress, counts and errors reach the caller only as strings through messAction.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common = RALROVO.PIDLinker.PIDAndXMLCore.Common;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data
{
    /// <summary>
    /// Фасад для конвертирования графики (файлов с расширением *.ssd)
    /// </summary>
    internal static class GraphicConverterFacade
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Конвертирование чертежей с регулоном из SmartSketch в SVG
        /// </summary>
        /// <param name="graphicType">тип графики</param>
        /// <param name="startPath">директория с исходными файлами</param>
        /// <param name="destPath">директория для файлов назначения</param>
        /// <param name="onlyOneFileName">если указано только одно имя файла - конвертируем только его</param>
        /// <param name="messAction">метод для вывода статуса</param>
        /// <remarks>
        /// A missing destination path throws to the caller; the files are converted in the
        /// background, and a failure there, such as a missing start directory, goes to messAction.
        /// </remarks>
        public static void ConvertGraphicToSvg(RALROVO.PIDLinker.Common.Types.GraphicType graphicType, string startPath, string destPath,
                                            string onlyOneFileName, Action<string, string> messAction)
        {
            Logger.Debug("Init group converting {1} to SVG ({0})", startPath, graphicType.ToString());
            if (destPath == null)
            {
                var ex = new Exception("Not init destination path");
                Logger.Error(ex);
                throw ex;
            }

            // The task is started but not returned, so this method comes back before any file is
            // converted; the caller learns that conversion has ended only from the final message
            // sent through messAction.
            Task.Run(() =>
            {
                var d = new System.IO.DirectoryInfo(startPath);
                var extension = RALROVO.PIDLinker.Common.Constants.DrawingExtensionsDictionary[graphicType];
                // The search is recursive, and it runs even when only one file is requested.
                var fileList = d.GetFiles($"*.{extension}", System.IO.SearchOption.AllDirectories);

                // Counts the files reported as successful, which includes files skipped because
                // their SVG already exists.
                int i = 0;
                if (!string.IsNullOrWhiteSpace(onlyOneFileName))
                {
                    string mess = $"Схема 1 / 1";

                    // The single name must be a full path, because the helper cuts
                    // startPath.Length characters off its front; for example, startPath C:\dwg
                    // with C:\dwg\a\b.x leaves a\b.x.
                    if (ConvertOneGraphicToSvg(graphicType, startPath, destPath, onlyOneFileName, mess, messAction))
                        i++;

                    messAction?.Invoke($"Схем успешно сконвертировано {i} / 1", null);
                }
                else
                {
                    // A failing file does not stop the loop, because the helper catches its own
                    // exceptions and returns false.
                    for (int cnt = 0; cnt < fileList.Length; cnt++)
                    {
                        var mess = $"Схема {cnt + 1} / {fileList.Length}";
                        messAction?.Invoke(mess, null);

                        if (ConvertOneGraphicToSvg(graphicType, startPath, destPath, fileList[cnt].FullName, mess, messAction))
                            i++;
                    }

                    messAction?.Invoke($"Схем успешно сконвертировано {i} / {fileList.Length}", null);
                }
                messAction?.Invoke($"Конец конвертации {DateTime.Now:G}", null);
            }).ContinueWith(t =>
            {
                // Runs only when the task body itself throws, for example during file enumeration,
                // and never for a failure inside one file; GetBaseException passes on the
                // innermost message.
                Logger.Error(t.Exception);
                messAction?.Invoke(t.Exception?.GetBaseException().Message, null);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Converts one file and returns true when the SVG was written or already existed, and
        /// false on any exception, whose text goes to messAction.
        /// </summary>
        private static bool ConvertOneGraphicToSvg(RALROVO.PIDLinker.Common.Types.GraphicType graphicType, string startPath, string destPath, string fullFileName,
                                                   string messPref, Action<string, string> messAction)
        {
            try
            {
                Logger.Debug($"Start converting {graphicType.ToString()} to SVG '{fullFileName}'");

                var fileName = new System.IO.FileInfo(fullFileName).Name;
                fullFileName = fullFileName.Remove(0, startPath.Length);
                // A startPath without a trailing separator leaves a leading backslash, and
                // Path.Combine would then treat the rest as rooted and drop the base path; for
                // example, \a\b.x becomes a\b.x.
                fullFileName = fullFileName.StartsWith("\\") ? fullFileName.Remove(0, 1) : fullFileName;

                if (string.IsNullOrEmpty(destPath))
                    Common.ErrorHelper.RaiseErrorWithFullText(new Exception("Didn't init solution. First of all need to set InitPath"), "");

                var drawingFile = System.IO.Path.Combine(startPath, fullFileName);

                var prefix = RALROVO.PIDLinker.Common.Constants.DrawingBasePathDictionary[graphicType];
                // For destPath D:\out, prefix P and relative path a\b.x this gives
                // D:\out\P\a\b.svg, so the source subfolders are mirrored.
                var svgFilePath = System.IO.Path.ChangeExtension(System.IO.Path.Combine(destPath, prefix, fullFileName), "svg");

                if (System.IO.File.Exists(svgFilePath))
                {
                    var mess = "SVG файл уже существует: пропуск (если необходима повторная генерация, удалите SVG файл)";
                    Logger.Debug(mess);
                    messAction?.Invoke(mess, null);
                    System.Threading.Thread.Sleep(250);
                    return true;
                }
                else
                {
                    var fSVG = new SVGCore.SvgFacade();
                    fSVG.SendStatus += (x, y) =>
                    {
                        messAction?.Invoke(x, y);
                    };
                    try
                    {
                        return fSVG.WriteSvgFromDrawing(graphicType, drawingFile, svgFilePath);
                    }
                    finally
                    {
                        // The drawing application is quit after every file, failed ones too, so
                        // each conversion starts its own instance.
                        fSVG.SmartSketchApplicationQuit();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                messAction?.Invoke(ex.Message, null);
                return false;
            }
            finally
            {
                // By this point fullFileName may already hold the relative path, so this line logs
                // either the full or the relative form, depending on where a failure happened.
                Logger.Debug($"End converting {graphicType.ToString()} to SVG ({fullFileName})");
            }
        }
    }
}
