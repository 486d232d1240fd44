namespace GenerateConfigurationBase.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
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
            // Starts empty, so a desktop with no links still renders, with no Links INSERT.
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
            // Only the desktop row is a format string; link text is appended as it is.
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine(@"INSERT INTO Desktops VALUES");
            // Id goes in unquoted and unescaped; the other five fields have single quotes doubled.
            // Null fields format as empty text.
            stringBuilder.AppendLine(string.Format(@" ({0}, '{1}', '{2}', '{3}' ,'{4}','{5}') ", this.Id, EscapeSql(this.Name), EscapeSql(this.Password), EscapeSql(this.Description), EscapeSql(this.Background), EscapeSql(this.Metadatas)));
            stringBuilder.AppendLine(@";");

            if (this.Links.Count > 0)
            {
                stringBuilder.AppendLine(@"INSERT INTO Links VALUES");

                // The rows are separated by commas, with none after the last.
                stringBuilder.AppendLine(string.Join("," + Environment.NewLine, this.Links.Select(link => link.GenerateLink())));
                stringBuilder.AppendLine(@";");
            }

            stringBuilder.AppendLine(@"GO");

            return stringBuilder.ToString();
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
