namespace GenerateConfigurationBase.Entities
{
    using System.Text;

    /// <summary>
    /// The link.
    /// </summary>
    public class Link
    {
        /// <summary>
        /// Gets or sets Id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets Key.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets Value.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// The generate link.
        /// </summary>
        /// <returns>
        /// The generate link.
        /// </returns>
        public string GenerateLink()
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine(@"(");
            stringBuilder.AppendLine(@" ""{0}"",");
            stringBuilder.AppendLine(@" ""{1}"",");
            stringBuilder.AppendLine(@" ""{2}""");
            // The row's separator is left to the INSERT that lists it.
            stringBuilder.Append(@")");

            // Values go in double quotes and are not escaped, so a double quote inside Key or
            // Value ends the quoted text early.
            return string.Format(stringBuilder.ToString(), this.Id, this.Key, this.Value);
        }
    }
}
