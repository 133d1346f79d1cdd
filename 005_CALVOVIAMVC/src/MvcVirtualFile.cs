/*
 * Supplies the content of the files that MvcVirtualPathProvider reports for MVC virtual paths. A
 * handler path becomes a one-line WebHandler directive naming MvcHttpHandler, so BuildManager
 * compiles it into that handler. A skin path becomes its physical template run through every
 * registered template parser, and anything else is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Hosting;
using CALVOVIA.MVC.SkinEngine;
using CALVOVIA.Utilities;

namespace CALVOVIA.MVC
{
    /// <summary>
    /// Mvc 虚路径对应的虚拟文件
    /// </summary>
    public class MvcVirtualFile : VirtualFile
    {
        private string _virtualPath;

        private MvcVirtuaPathType _pathType;

        public MvcVirtualFile(string virtualPath, MvcVirtuaPathType pathType)
            : base(virtualPath)
        {
            _virtualPath = virtualPath;
            _pathType = pathType;
        }
        
        public override Stream Open()
        {
            string content;

            switch (_pathType)
            {
                // 调用方法
                case MvcVirtuaPathType.Handler:
                    string handlerFullName = typeof(MvcHttpHandler).FullName;

                    // Every handler path yields the same text, so what gets written depends on the
                    // view data set by the action, not on the path.
                    content = string.Format("<%@ WebHandler Language=\"C#\" Class=\"{0}\" %>", handlerFullName);

                    break;
                // 实体处理
                case MvcVirtuaPathType.Skin:
                    string rootDir = "/" + MvcVars.SKIN_VIRTUAL_PATH_DIRECTORY + "/";

                    int startIndex = _virtualPath.IndexOf(rootDir, StringComparison.OrdinalIgnoreCase);

                    if (startIndex >= 0)
                    {
                        // Maps /XT-MVC-SKIN-Virtual-PATH/Views/Home/Index.aspx to
                        // Views/Home/Index.aspx under the application base directory.
                        string physicalPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _virtualPath.Substring(startIndex + rootDir.Length));

                        string templateContent = IOHelper.ReadFile(physicalPath);

                        content = templateContent;

                        // Each parser receives the previous parser's output.
                        foreach (KeyValuePair<string, ITemplateParser> pair in MvcRegistration.TemplateParserContainer)
                        {
                            content = pair.Value.Parse(content);
                        }
                    }
                    else
                    {
                        content = string.Empty;
                    }

                    break;
                default:
                    content = string.Empty;
                    break;
            }

            // The writer is flushed but not disposed, because disposing it would close the stream.
            // The stream is then rewound so the reader starts at the first byte.
            Stream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);

            writer.Write(content);
            writer.Flush();
            stream.Seek(0, System.IO.SeekOrigin.Begin);

            return stream;
        }
    }
}
