// Stand-in for the vendor's SharedKernel.Global.Entities and SharedKernel.DAL.DbConfiguration (not
// to be had here): the ERP's shared HR, location, menu and setting tables that the context maps but
// never migrates (their rows come from stubs/erp/*.sql), with the keys and navigations queried.
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using SharedKernel.Global.Entities;

namespace SharedKernel.Global.Entities
{
    public class Employee
    {
        public int EmployeeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string EMail { get; set; }
        public string SectionCode { get; set; }
        public string DivisionCode { get; set; }
        public byte? LocationCode { get; set; }
        public int? HRStatusCode { get; set; }
        public int Active { get; set; }
        public int? GeneralTypeCode { get; set; }
        public int? PositionCode { get; set; }
        public virtual Section Section { get; set; }
        public virtual EmployeesExtend EmployeesExtend { get; set; }
    }

    public class EmployeesExtend
    {
        public int EmployeeCode { get; set; }
        public int? ManagerCode { get; set; }
    }

    public class Section
    {
        public string SectionCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string DepartmentCode { get; set; }
        public int? ManagerCode { get; set; }
        public virtual Department Department { get; set; }
    }

    public class Department
    {
        public string DepartmentCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string DivisionCode { get; set; }
        public bool Closed { get; set; }
        public int? ManagerCode { get; set; }
        public virtual Division Division { get; set; }
    }

    public class Division
    {
        public string DivisionCode { get; set; }
        public int? ManagerCode { get; set; }
        public byte? MandatoryLocation { get; set; }
    }

    public class Location
    {
        public byte LocationCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public bool Closed { get; set; }
        public bool IsMain { get; set; }
    }

    public class SystemMenu
    {
        public int SystemMenuCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class ConfigParameter
    {
        public string ConfigKey { get; set; }
        public string ConfigValue { get; set; }
    }

    public class AppModule { public int AppModuleCode { get; set; } }
    public class HRStatus { public int HRStatusCode { get; set; } }
    public class Level { public int LevelCode { get; set; } }
    public class Position { public int PositionCode { get; set; } }
}

namespace SharedKernel.DAL.DbConfiguration
{
    public class EmployeeConfig : IEntityTypeConfiguration<Employee>
    {
        public void Configure(EntityTypeBuilder<Employee> builder)
        {
            builder.HasKey(e => e.EmployeeCode);
            builder.Property(e => e.EmployeeCode).ValueGeneratedNever();
            builder.HasOne(e => e.Section).WithMany().HasForeignKey(e => e.SectionCode);
            builder.HasOne(e => e.EmployeesExtend).WithOne().HasForeignKey<EmployeesExtend>(e => e.EmployeeCode);
        }
    }

    public class EmployeesExtendConfig : IEntityTypeConfiguration<EmployeesExtend>
    {
        public void Configure(EntityTypeBuilder<EmployeesExtend> builder) => builder.HasKey(e => e.EmployeeCode);
    }

    public class SectionConfig : IEntityTypeConfiguration<Section>
    {
        public void Configure(EntityTypeBuilder<Section> builder)
        {
            builder.HasKey(e => e.SectionCode);
            builder.HasOne(e => e.Department).WithMany().HasForeignKey(e => e.DepartmentCode);
        }
    }

    public class DepartmentConfig : IEntityTypeConfiguration<Department>
    {
        public void Configure(EntityTypeBuilder<Department> builder)
        {
            builder.HasKey(e => e.DepartmentCode);
            builder.HasOne(e => e.Division).WithMany().HasForeignKey(e => e.DivisionCode);
        }
    }

    public class DivisionConfig : IEntityTypeConfiguration<Division>
    {
        public void Configure(EntityTypeBuilder<Division> builder) => builder.HasKey(e => e.DivisionCode);
    }

    public class LocationConfig : IEntityTypeConfiguration<Location>
    {
        public void Configure(EntityTypeBuilder<Location> builder)
        {
            builder.HasKey(e => e.LocationCode);
            builder.Property(e => e.LocationCode).ValueGeneratedNever();
        }
    }

    public class SystemMenuConfig : IEntityTypeConfiguration<SystemMenu>
    {
        public void Configure(EntityTypeBuilder<SystemMenu> builder) => builder.HasKey(e => e.SystemMenuCode);
    }

    public class ConfigParameterConfig : IEntityTypeConfiguration<ConfigParameter>
    {
        public void Configure(EntityTypeBuilder<ConfigParameter> builder) => builder.HasKey(e => e.ConfigKey);
    }

    public class AppModuleConfig : IEntityTypeConfiguration<AppModule>
    {
        public void Configure(EntityTypeBuilder<AppModule> builder) => builder.HasKey(e => e.AppModuleCode);
    }

    public class HRStatusConfig : IEntityTypeConfiguration<HRStatus>
    {
        public void Configure(EntityTypeBuilder<HRStatus> builder) => builder.HasKey(e => e.HRStatusCode);
    }

    public class LevelConfig : IEntityTypeConfiguration<Level>
    {
        public void Configure(EntityTypeBuilder<Level> builder) => builder.HasKey(e => e.LevelCode);
    }

    public class PositionConfig : IEntityTypeConfiguration<Position>
    {
        public void Configure(EntityTypeBuilder<Position> builder) => builder.HasKey(e => e.PositionCode);
    }
}
