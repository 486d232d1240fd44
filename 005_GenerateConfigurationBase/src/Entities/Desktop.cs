namespace GenerateConfigurationBase.Entities
{
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// The desktop.
    /// </summary>
    public class Desktop
    {
        /// <summary>
        /// Gets or sets Id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets Name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets Password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets Description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets Background.
        /// </summary>
        public string Background { get; set; }

        /// <summary>
        /// Gets or sets Metadatas.
        /// </summary>
        public string Metadatas { get; set; }

        /// <summary>
        /// Gets or sets Links.
        /// </summary>
        public List<Link> Links { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Desktop"/> class.
        /// </summary>
        public Desktop()
        {
            // Starts empty, so a desktop with no links still renders; the Links INSERT then has no
            // value rows.
            this.Links = new List<Link>();
        }

        /// <summary>
        /// The generate desktop.
        /// </summary>
        /// <returns>
        /// The generate desktop.
        /// </returns>
        public string GenerateDesktop()
        {
            // The text built here is itself the format string, so any brace that a link adds to it
            // is read as a placeholder by the final string.Format.
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine(@"INSERT INTO Desktops VALUES (");
            stringBuilder.AppendLine(@" ({0}, '{1}', '{2}', '{3}' ,'{4}','{5}') ");
            stringBuilder.AppendLine(@");");

            stringBuilder.AppendLine(@"INSERT INTO Links VALUES");

            // Each link row ends with "),", so the last row leaves a comma just before the closing
            // ";".
            foreach (var link in this.Links)
            {
                // Link text is appended before formatting, so braces in a link's name or path
                // throw FormatException or get filled with desktop fields.
                stringBuilder.AppendLine(link.GenerateLink());
            }

            stringBuilder.AppendLine(@";");

            stringBuilder.AppendLine(@"GO");

            // Id goes in unquoted and unescaped; the other five fields have single quotes doubled.
            // Null fields format as empty text.
            return string.Format(stringBuilder.ToString(), this.Id, EscapeSql(this.Name), EscapeSql(this.Password), EscapeSql(this.Description), EscapeSql(this.Background), EscapeSql(this.Metadatas));
        }

        /// <summary>
        /// Escapes single quotes for use inside a SQL string literal.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The escaped value.
        /// </returns>
        private static string EscapeSql(string value)
        {
            // Doubles each quote, so "it's" becomes "it''s"; null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
