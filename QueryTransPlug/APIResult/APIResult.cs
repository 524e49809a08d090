/*
 * Classes into which the host's answers are read: a success flag, and a list of notebooks.
 */
using QueryTransPlug.Model;
using System.Collections.Generic;

namespace QueryTransPlug.APIResult
{
    public class ApiResult
    {
        public bool success { get; set; }
    }

    public class NoteListResponse
    {
        public List<WordBook> listBook { get; set; }
    }
}
