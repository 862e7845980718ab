/*
 * Maps AcTransactionReply onto AC_TransactionReply for EF Core. It names the primary key, marks
 * the body and date columns required or optional, and links each reply to its transaction, reply
 * status, action type, three authority roles and its creating and modifying users. Every
 * relationship gets an explicit constraint name, so these names flow into migrations.
 */
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData
{
    public class AcTransactionReplyConfig : IEntityTypeConfiguration<AcTransactionReply>
    {
        public void Configure(EntityTypeBuilder<AcTransactionReply> entity)
        {
            // HasName fixes the primary-key constraint name in the model. Changing it here changes
            // what migrations create or rename.
            entity.HasKey(e => e.TransactionReplyCode)
                    .HasName("PK_TransactionReply");

            entity.ToTable("AC_TransactionReply");

            // HasComment stores the 1/2 code meanings as a column comment in the database. EF Core
            // does not enforce them, so any other number still saves.
            entity.Property(e => e.BodyConfidentialityDegree)
                .HasComment("1:Secret\r\n2:Other");

            entity.Property(e => e.ConfidentialityDegree)
                .HasComment("1:Secret\r\n2:Other");

            entity.Property(e => e.CreationDate).HasColumnType("datetime");

            // IsRequired(false) keeps ReplyBody and AuthorityContent nullable even where the
            // property type would otherwise make EF Core mark them required.
            entity.Property(e => e.ReplyBody).IsRequired(false);

            entity.Property(e => e.AuthorityContent).IsRequired(false);

            // CreationDateHijri must be present on insert, while ModificationDateHijri may stay
            // null until a reply is edited. Both are capped at 10 characters.
            entity.Property(e => e.CreationDateHijri)
                .IsRequired()
                .HasMaxLength(10);

            entity.Property(e => e.ModificationDate).HasColumnType("datetime");

            entity.Property(e => e.ModificationDateHijri)
                .IsRequired(false)
                .HasMaxLength(10);

            // The three authority links use WithMany() without a collection, so an authority
            // cannot list its replies through these relationships.
            entity.HasOne(d => d.AuthorityCodeNavigation)
                .WithMany()
                .HasForeignKey(d => d.AuthorityCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_TransactionReply_AC_Authority");

            entity.HasOne(d => d.ExportAuthorityCodeNavigation)
                .WithMany()
                .HasForeignKey(d => d.ExportAuthorityCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_TransactionReply_AC_AuthorityExport");

            // Only RecommendedAuthorityCode, ActionTypeCode and ModifiedBy omit OnDelete, so they
            // take EF Core's default. That default depends on whether each key is nullable.
            entity.HasOne(d => d.RecommendedAuthorityCodeNavigation)
                .WithMany()
                .HasForeignKey(d => d.RecommendedAuthorityCode)
                .HasConstraintName("FK_AC_TransactionReply_RecommendedAuthority");

            entity.HasOne(d => d.TransactionCodeNavigation)
                .WithMany(p => p.TransactionReplies)
                .HasForeignKey(d => d.TransactionCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_TransactionReply_AC_Transaction");

            entity.HasOne(d => d.ReplyStatusCodeNavigation)
                .WithMany(p => p.AcTransactionReplies)
                .HasForeignKey(d => d.ReplyStatusCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_TransactionReply_AC_TransactionStatus");

            entity.HasOne(d => d.ActionTypeNavigation)
                .WithMany(p => p.AcTransactionReplies)
                .HasForeignKey(d => d.ActionTypeCode)
                .HasConstraintName("FK_AC_TransactionReply_AC_ActionType");

            entity.HasOne(d => d.CreatedByNavigation)
                .WithMany()
                .HasForeignKey(d => d.CreatedBy)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_TransactionReply_CreatedUser");

            entity.HasOne(d => d.ModifiedByNavigation)
                .WithMany()
                .HasForeignKey(d => d.ModifiedBy)
                .HasConstraintName("FK_AC_TransactionReply_ModifiedUsers");
        }
    }
}
