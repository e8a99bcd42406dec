/*
 * Builds a read-only description of one area from its saved header JSON, converting each field and
 * parsing bg_color into a Color with DataPaser.
 */
namespace Jallavik.Data{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class StageModelHeader{
        public long Id { get; private set; }
        public float Probability { get; private set; }
        public int FilePathIdx { get; private set; }
        public string Name { get; private set; }
        public Color BackgroundColor { get; private set; }
        public StageModelHeader(Dictionary<string, object> jsonDicitonary){
            // Every listed key must be present, because a missing one makes the dictionary indexer
            // throw KeyNotFoundException.
            this.Id = Convert.ToInt32(jsonDicitonary["id"]);
            this.Probability = Convert.ToSingle(jsonDicitonary["probability"]);
            this.FilePathIdx = Convert.ToInt32(jsonDicitonary["file_path_idx"]);
            this.Name = Convert.ToString(jsonDicitonary["name"]);
            var backgroundColor = Convert.ToString(jsonDicitonary["bg_color"]);
            this.BackgroundColor = DataPaser.ParseColor(backgroundColor);
        }
        public override string ToString ()
        {
            // The anonymous object prints as { Id = ..., Probability = ..., ... }.
            return string.Format ("[StageModelHeader: {0}]", new {
                Id,
                Probability,
                FilePathIdx,
                Name,
                BackgroundColor
            });
        }
    }
}
